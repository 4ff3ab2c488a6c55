/*
 * Shows a panel for a selected assistant client, with its name, the name of its assistant and a
 * portrait, plus a button that moves the selection from the client to that assistant. Awake hides
 * the panel and wires the button, and Init subscribes to the character provider's select and
 * deselect events. Selection drives everything from then on: selecting a person who is an
 * assistant client records its id, shows the panel and redraws it. Deselecting that same id hides
 * the panel again.
 */
using UnityEngine;
using View.UI.Base;

namespace View.UI.HUD.AssistantPanel
{
	[AddComponentMenu("Kingdom/View/UI/HUD/Assistant Client Panel")]
	[DisallowMultipleComponent]
	public class HUDAssistantClientPanel : UIGenericMonoBehaviour
	{
		private Presentation.Providers.ICharacterInteractionProvider characterInteractionProvider;
		private Presentation.Providers.IAssistantsInteractionProvider assistantsInteractionProvider;
		/// <summary>
		/// Id of the client currently shown; the button and the deselect handler compare against
		/// it.
		/// </summary>
		private int selectedPersonId;

		private Transform portraitHolder;
		/// <summary>
		/// Portrait currently parented under portraitHolder, kept so the next redraw can hide it.
		/// </summary>
		private GameObject portraitObject;

		
		// Use this for initialization
		private void Awake()
		{
			// The panel starts hidden and only appears once a client is selected.
			gameObject.SetActive(false);
			portraitHolder = genericView.GetTransform("portraitHolder");
			genericView.SetButtonCallback("selectAssistantBtn", OnSelectTrainerClick);
		}
		
		public void Init(Presentation.Providers.ICharacterInteractionProvider characterInteractionProvider, Presentation.Providers.IAssistantsInteractionProvider assistantsInteractionProvider)
		{
			// With no character provider nothing is stored or subscribed, so the panel never
			// reacts to selection.
			if(characterInteractionProvider == null)
				return;
			
			this.characterInteractionProvider = characterInteractionProvider;
			this.assistantsInteractionProvider = assistantsInteractionProvider;
			characterInteractionProvider.onCharacterSelected += OnCharacterSelected;
			characterInteractionProvider.onCharacterDeselected += OnCharacterDeselected;
		}
		
		private void OnSelectTrainerClick()
		{
			// The assistant is looked up from the stored client id; if the client has none, the
			// click does nothing.
			Logic.Persons.PersonAssistant assistant = assistantsInteractionProvider.GetAssistentForClient(selectedPersonId);
			if(assistant == null)
				return;
			
			// The client is deselected before the assistant is selected, so the selection moves
			// from one to the other.
			characterInteractionProvider.DeselectCharacter(selectedPersonId);
			characterInteractionProvider.SelectCharacter(assistant.id);
		}
		
		private void OnDestroy()
		{
			if (characterInteractionProvider != null)
			{
				characterInteractionProvider.onCharacterSelected -= OnCharacterSelected;
				characterInteractionProvider.onCharacterDeselected -= OnCharacterDeselected;
				// Clearing the reference keeps a later OnDestroy from unsubscribing twice.
				characterInteractionProvider = null;
			}
			assistantsInteractionProvider = null;
		}

		private void OnCharacterSelected(Data.Person.Info.IPersonInfo personinfo)
		{
			// Persons who are not assistant clients are ignored, and the panel keeps whatever it
			// showed before.
			Logic.Persons.PersonAssistantClient client = assistantsInteractionProvider.GetAssistantClient(personinfo.id);
			if(client == null)
				return;
			selectedPersonId = personinfo.id;
			gameObject.SetActive(true);
			UpdateView(client);
		}
		
		private void OnCharacterDeselected(Data.Person.Info.IPersonInfo personInfo)
        {
            // A deselect for any other person leaves the panel as it is.
            if(personInfo.id != selectedPersonId)
                return;
            
            gameObject.SetActive(false);
        }
		
		private void UpdateView(Logic.Persons.PersonAssistantClient client)
		{
			// The `as` cast gives null for data of any other type, and the next lines read it
			// without a check.
			Data.Person.PersonAssistantClientData clientData = client.data as Data.Person.PersonAssistantClientData;
			genericView.SetText("clientName", client.name);
			genericView.SetText("clientDescription", Data.Loc.Get("assistantClientPanelHeader", clientData.assistantName));

            //Portrait stuff
            if (portraitHolder != null)
            {
                if (portraitObject != null)
                {
                    // The previous portrait is hidden and released before a new one is requested,
                    // so only one shows under the holder.
                    portraitObject.SetActive(false);
                    portraitObject = null;
                }

                Bounds bounds;
                GameObject portrait = characterInteractionProvider.GetPortraitForCharacter(client.id, out bounds);

                if (portrait != null)
                {
                    // Passing false keeps the portrait's local transform, so it sits relative to
                    // the holder rather than keeping its world position.
                    portrait.transform.SetParent(portraitHolder, false);
                    portrait.SetActive(true);
                    portraitObject = portrait;
                }
            }
		}
	}
}
