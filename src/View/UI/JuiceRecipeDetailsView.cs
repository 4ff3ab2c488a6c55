/*
 * Shows a juice recipe as four ingredient rows with an icon and a need/have counter, plus storage,
 * name and time texts. Awake clones the single Ingredient row three times to make four. Setting
 * recipe fills or hides each row, and it needs ResourceCount to be supplied by the owner first.
 */
using Data.PlayerProfile;
using UnityEngine;
using UnityEngine.UI;
using System;
using View.UI.Base;

namespace View.UI
{
	public class JuiceRecipeDetailsView : UIGenericMonoBehaviour
	{

        /// <summary>
        /// Returns how many of a resource the player has. Without it, shown rows keep their old
        /// icon and text and an error is logged.
        /// </summary>
        public Func<ResourceType, int> ResourceCount;

		public Data.JuiceBar.JuiceRecipesTableData recipe{ set{ SetRecipe(value); } }
		public bool turnOn{ set{ gameObject.SetActive(value); } }

		public int inStorage{ set{ genericView.SetText("txtInStorage" , value.ToString());} }

		public string juiceName{ set{ genericView.SetText("txtJuiceName" , value);} }
		public string time{ set{ genericView.SetText("txtTime" , value);} }

		private Image[] ingredients = new Image[4];
		private Text[] counters = new Text[4];


		private void Awake()
		{
            var trans = transform.FindChild("bg").FindChild("Ingredient");

            var go = trans.gameObject;
            ingredients[0] = go.transform.FindChild("Icon").GetComponent<Image>();
            // The counter is the first Text found under the row.
            counters[0] = go.GetComponentInChildren<Text>();
			for (int i = 1; i < 4; ++i)
			{
                // Copies are added under the template's parent after it, so the rows run in index
                // order.
                GameObject copy = UnityEngine.Object.Instantiate(go, go.transform.parent);
                ingredients[i] = copy.transform.FindChild("Icon").GetComponent<Image>();
                counters[i] = copy.GetComponentInChildren<Text>();
            }
		}

		private void SetRecipe(Data.JuiceBar.JuiceRecipesTableData data)
		{
			SetIngredient(0, data.ingredient_1, data.ingredient_1_count);
			SetIngredient(1, data.ingredient_2, data.ingredient_2_count);
			SetIngredient(2, data.ingredient_3, data.ingredient_3_count);
			SetIngredient(3, data.ingredient_4, data.ingredient_4_count);
		}

		private void SetIngredient(int idx, ResourceType res, int count)
		{
			// A row is hidden for no resource or a count of zero or less; for example,
			// ingredient_3 of None hides row 2.
			var hideRow = (res == ResourceType.None || count <= 0);
			// The icon's parent is the row object, so this toggles the whole row.
			ingredients[idx].transform.parent.gameObject.SetActive(!hideRow);
			if (!hideRow)
			{
                if (ResourceCount != null)
                {
                    // The storage icon is indexed by the resource's enum value.
                    ingredients[idx].sprite = Core.Assets.SingletonResource<GUICollections>.instance.storageIcons.items[(int)res].sprite;
                    int prof = ResourceCount(res);
                    // Needing 3 with 1 in stock gives red "3/1"; with 5 in stock it gives green
                    // "3/5".
                    string colorStart = (prof<count) ? "<color=#FF8C8DFF>" : "<color=#A7E500FF>";
                    counters[idx].text = colorStart + count + "/" + prof + "</color>";
                }
                else
				{
					Debug.LogError("JuiceRecipeDetailsView ResourceCount == NULL");
				}
			}
		}
	}
}
