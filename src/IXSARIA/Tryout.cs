/*
 * Pairs a stored unlockable record with the unlockable it names and times a 24-hour window from
 * its start time.
 */
using UnityEngine;
using System;
using Framework.UI;

using Framework;
using GridBasedRunner;

namespace IXSARIA
{
    public class Tryout
    {
        private readonly TimeSpan HOURS_24 = new TimeSpan(1,0,0,0);
		/// <summary>
		/// Fixed when the Tryout is created, so it stays the noon of that day.
		/// </summary>
		private readonly DateTime NOON_TODAY = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0);
		public UnlockablePP unlockablePP = new UnlockablePP();
		private iUnlockable unlockable;

		public Tryout() { }

        public Tryout(UnlockablePP pp) {
            unlockablePP = pp;
            unlockable = Manager<DataManager>.Instance.GetUnlockableById(pp.Id);

            // An unknown id falls back to a random locked unlockable; if none exists the free
            // tryout is hidden.
            if (unlockable == null) {
                Unlockable = Manager<DataManager>.Instance.GetARandomLockediUnlockable();

                if (Unlockable == null) {
                    UserManager.ShowFreeTryout = false;
                }
            }
        }

        public Tryout(UnlockablePP pp, iUnlockable u) {
			unlockablePP = pp;
            unlockable = u;
        }

		public iUnlockable Unlockable {
			get { return unlockable; }
			set { unlockable = value;
                if (unlockable != null)
                {
                    unlockablePP.Id = unlockable.Id;
                }
			}
        }

        public void GenerateNewTryout()
        {
			// Before noon the window starts at yesterday's noon: at 09:00 that leaves 3 hours, at
			// 15:00 it starts today and leaves 21.
			unlockablePP.startTime =  NOON_TODAY - DateTime.Now > TimeSpan.Zero ? NOON_TODAY - HOURS_24 : NOON_TODAY; 
			Unlockable = Manager<DataManager>.Instance.GetARandomLockediUnlockable ();
		}
                    

        public bool IsExpired
        {
			
            get
            {
				// Exactly zero remaining counts as expired.
				return RemainingTime <= TimeSpan.Zero;
            }
        }

        public TimeSpan RemainingTime
        {
            get { return unlockablePP.startTime + HOURS_24 - DateTime.Now ; }
        }
    }
}
