/*
 * Plus/minus control that forwards clicks on its BtnInc and BtnDec children to OnIncAction and
 * OnDecAction and lets the owner set its label; it stores no value itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace View.UI
{
    public class IncDecControl : MonoBehaviour
    {
        public Action OnIncAction;
        public Action OnDecAction;

        private Text _txt;

        /// <summary>
        /// Write-only, and usable only after Awake has found the Txt child.
        /// </summary>
        public string text{ set{ _txt.text=value; } }

        void Awake()
        {
            _txt = transform.FindChild("Txt").GetComponent<Text>();
            Button btnDec = transform.FindChild("BtnDec").GetComponent<Button>();
            Button btnInc = transform.FindChild("BtnInc").GetComponent<Button>();

            btnDec.onClick.AddListener(OnDec);
            btnInc.onClick.AddListener(OnInc);
        }

        private void OnInc()
        {
            if (OnIncAction != null) OnIncAction();
        }

        private void OnDec()
        {
            if (OnDecAction != null) OnDecAction();
        }
    }
}
