/*
 * Serializable key whose kind decides which persons MatchPerson accepts. A null person never
 * matches. Sportsman, Juicer and Assistant test only their own info interface. Visitor and Other
 * exclude the special interfaces, so a plain visitor matches only Visitor and Any.
 */
using System;

namespace View.Actors.Setup
{
    /// <summary>
    /// Chooses the setup entry for a person by its kind.
    /// </summary>
    [Serializable]
    public class CharacterTypeKey
    {
        public enum PersonKind
        {
            /// <summary>
            /// Any is 0, so a new key with no kind set matches every non-null person.
            /// </summary>
            Any = 0,
            Visitor,
            Juicer,
            Sportsman,
            Assistant,
            Other
        }

        public PersonKind kind;

        public bool MatchPerson(Data.Person.Info.IPersonInfo personInfo)
        {
            if (personInfo == null)
                return false;

            switch (kind)
            {
                case PersonKind.Any:
                    return true;
                case PersonKind.Sportsman:
                    return personInfo is Data.Person.Info.IPersonSportsmanInfo;
                case PersonKind.Juicer:
                    return personInfo is Data.Person.Info.IPersonJuicerInfo;
                case PersonKind.Assistant:
                    return personInfo is Data.Person.Info.IPersonAssistantInfo;
                case PersonKind.Visitor:
                    // A sportsman whose info also implements the visitor interface matches
                    // Sportsman, not Visitor.
                    return personInfo is Data.Person.Info.IPersonVisitorInfo
                        && !(personInfo is Data.Person.Info.IPersonSportsmanInfo)
                        && !(personInfo is Data.Person.Info.IPersonJuicerInfo)
                        && !(personInfo is Data.Person.Info.IPersonAssistantInfo);
                default:
                    // Other, and any value outside the enum, match only infos that implement none
                    // of the four person interfaces.
                    return !(personInfo is Data.Person.Info.IPersonVisitorInfo)
                        && !(personInfo is Data.Person.Info.IPersonSportsmanInfo)
                        && !(personInfo is Data.Person.Info.IPersonJuicerInfo)
                        && !(personInfo is Data.Person.Info.IPersonAssistantInfo);
            }
        }
    }
}
