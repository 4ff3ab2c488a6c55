/*
 * Concrete player profile presentation component, taking all its behaviour from
 * PresentationPlayerProfileBase.
 */
using UnityEngine;

namespace Presentation.Facades
{
    [DisallowMultipleComponent]
    public class PresentationPlayerProfile : PresentationPlayerProfileBase
    {
    }
}
