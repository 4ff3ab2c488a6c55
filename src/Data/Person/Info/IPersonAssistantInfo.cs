/*
 * Read-only person info that additionally exposes the assistant's current state.
 */
namespace Data.Person.Info
{
    public interface IPersonAssistantInfo : IPersonInfo
    {
        AssistantState assistantState { get; }
    }
}
