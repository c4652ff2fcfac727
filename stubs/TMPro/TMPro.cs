// Stand-in for TextMesh Pro (TMPro): text components as Graphics, font assets, and a dropdown
// whose list is built from its Template, one copy of the Template's item per option.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public TMP_FontAsset font;
        public float fontSize = 36f;
        public float lineSpacing;
        public int maxVisibleCharacters = 99999;
        public bool useMaxVisibleDescender;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();
        public Transform template;
        public TMP_Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] private int m_Value;
        [NonSerialized] private GameObject list;

        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0)
                {
                    return;
                }
                m_Value = Math.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        private void Start() => RefreshShownValue();

        public void RefreshShownValue()
        {
            // With no options the caption keeps its old text in this stub, while TMP's dropdown
            // sets it empty.
            if (captionText != null && m_Value < options.Count)
            {
                captionText.text = options[m_Value].text;
            }
        }

        /// <summary>Opens the list: one copy of the Template's item per option, the current one on.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // A second click closes the list here and interactable is not checked; TMP's dropdown
            // ignores clicks while its list is open or while it is not interactable.
            if (list != null)
            {
                Hide();
                return;
            }
            list = Instantiate(template.gameObject, transform);
            list.name = "Dropdown List";
            list.SetActive(true);
            Toggle item = list.GetComponentInChildren<Toggle>(true);
            for (int i = 0; i < options.Count; i++)
            {
                GameObject copy = Instantiate(item.gameObject, item.transform.parent);
                copy.name = "Item_" + i;
                copy.SetActive(true);
                copy.GetComponentInChildren<TMP_Text>().text = options[i].text;
                Toggle toggle = copy.GetComponent<Toggle>();
                toggle.isOn = i == m_Value;
                int index = i;
                toggle.onValueChanged.AddListener(on =>
                {
                    value = index;
                    Hide();
                });
            }
            item.gameObject.SetActive(false);
        }

        public void Hide()
        {
            Destroy(list);
            list = null;
        }
    }
}
