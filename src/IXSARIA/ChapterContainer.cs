/*
 * Passes the inspector-set isFtue flag to this GameObject's Animator as a bool parameter when the
 * object starts.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.Localization;
using TMPro;
using Framework.UI;
using Framework;

namespace IXSARIA
{
    public class ChapterContainer: MonoBehaviour
    {
        public bool isFtue = false;

    
        // Use this for initialization
        void Start()
        {
            this.gameObject.GetComponent<Animator>().SetBool("isFtue", isFtue);            
        }
    
    }
}
