/*
 * Declares two parameterless event classes, each a StaticEvent built on its own nested delegate
 * type.
 */
using Core.EventSystem;

namespace Logic.DbgEvents
{
    public class OneMinuteLeftForQuestTimers : StaticEvent<OneMinuteLeftForQuestTimers.Delegate>
    {
        public delegate void Delegate();
    }

    public class DeleteSave : StaticEvent<DeleteSave.Delegate>
    {
        public delegate void Delegate();
    }
}
