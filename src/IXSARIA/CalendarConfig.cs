/*
 * Calendar settings asset holding the number of calendar days and a reset hour.
 */
namespace IXSARIA
{
    using UnityEngine;

    public class CalendarConfig : ScriptableObject
    {
        public int numDays;
        public int resetHour;
    }
}
