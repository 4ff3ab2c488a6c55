using UnityEngine;

namespace Presentation.Facades
{
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Player Profile")]
    [DisallowMultipleComponent]
    public class PresentationPlayerProfile : PresentationPlayerProfileBase
    {
    }
}
