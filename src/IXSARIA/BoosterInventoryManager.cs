/*
 * Keeps a count for each booster type in memory and copies every change into the active preference
 * profile. Each count is stored under a key made of BOOSTER_SAVE plus the enum value's name. Start
 * reloads the counts for enum values that have a saved key. SetBooster, AddBooster and
 * RemoveBooster each write the new count back through Save.
 */
using Framework;
using Framework.Core;
using System;
using UnityEngine;

namespace IXSARIA
{
    public class BoosterInventoryManager : Manager<BoosterInventoryManager>
    {

        const string BOOSTER_SAVE = "booster_";

        [Serializable]
        public class BoostersDictionary : UDictionary<BoostersType, int> { }

        [SerializeField]
        public BoostersDictionary Boosters = new BoostersDictionary();



        void Start()
        {
            Load();
        }


        /// <summary>
        /// Set a booster count
        /// </summary>
        /// <param name="type"></param>
        /// <param name="nb"></param>
        public void SetBooster(BoostersType type, int nb)
        {
            int value;

            if (Boosters.TryGetValue(type, out value))
            {
                Boosters[type] = nb;
            }
            else
            {
                Boosters.Add(type, nb);
            }

            // Both branches leave nb stored, so the saved value always equals nb; TryGetValue only
            // chooses between overwriting an entry and adding one.
            Save(type, Boosters[type]);
        }

        /// <summary>
        /// Add a booster quantity
        /// </summary>
        /// <param name="type"></param>
        /// <param name="nbToAdd"></param>
        public void AddBooster(BoostersType type, int nbToAdd)
        {
            int value;

            if (Boosters.TryGetValue(type, out value))
            {
                Boosters[type] = value + nbToAdd;
            }
            else
            {
                // An absent type starts from zero, so adding 3 to a type with no entry stores 3.
                Boosters.Add(type, nbToAdd);
            }

            Save(type, Boosters[type]);

        }

        /// <summary>
        /// Remove a booster quantity
        /// </summary>
        /// <param name="type"></param>
        /// <param name="nbToRemove"></param>
        public void RemoveBooster(BoostersType type, int nbToRemove = 1)
        {
            int value;

            if (Boosters.TryGetValue(type, out value))
            {
                // Clamps at zero: with 2 held, removing 5 stores 0 rather than -3. A type with no
                // entry stays absent and nothing is saved.
                int calc = value - nbToRemove;
                Boosters[type] = calc < 0 ? 0 : calc;
                Save(type, Boosters[type]);
            }


        }

        /// <summary>
        /// Returns the quantity of a booster type
        /// </summary>
        /// <param name="boosterType"></param>
        /// <returns></returns>
        public int GetTotalBoosterType(BoostersType boosterType)
        {
            int value;

            // Absent types read as 0, which matches RemoveBooster leaving them out of the
            // dictionary.
            if (Boosters.TryGetValue(boosterType, out value))
                return value;
            else
                return 0;
        }

        void Load()
        {

            Array values = Enum.GetValues(typeof(BoostersType));

            string saveKey;
            for (int i = 0; i < values.Length; i++)
            {
                saveKey = BOOSTER_SAVE + values.GetValue(i).ToString();

                // Only keys that were already saved are restored, so the other types stay absent.
                // SetBooster then writes the same value back to the profile.
                if (Preference.ActiveProfile.HasKey(saveKey))
                {
                    SetBooster((BoostersType)values.GetValue(i), Preference.ActiveProfile.GetValue<int>(saveKey));
                }
            }
        }

        /// <summary>
        /// Save booster profile preferences
        /// </summary>
        /// <param name="type"></param>
        /// <param name="nbElement"></param>
        void Save(BoostersType type, int nbElement)
        {
            // The key must match the one Load builds: BOOSTER_SAVE plus the enum value's ToString.
            Preference.ActiveProfile.SetValue(BOOSTER_SAVE + type.ToString(), nbElement);
        }


    }
}
