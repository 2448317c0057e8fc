/*
 * Holds two inspector-assigned object references for the button's on and off positions, with no
 * logic of its own.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using Framework.UI;
using TMPro;
using Framework;

namespace IXSARIA
{
    public class FilterButton : MonoBehaviour
    {
        public GameObject positionOn;
        public GameObject positionOff;
    }
}
