using Data.Person;
using Logic.Persons;

namespace Presentation.Providers
{
    /// <summary>
    /// Coach and client queries for the HUD assistant panels.
    /// </summary>
    public interface IAssistantsInteractionProvider
    {
        PersonAssistantData GetAssistantData(int assistantId);
        int GetColletcedCoinsReward(int assistantId);
        PersonAssistantClient GetAssistantClient(int clientId);
        PersonAssistant GetAssistentForClient(int id);
    }
}
