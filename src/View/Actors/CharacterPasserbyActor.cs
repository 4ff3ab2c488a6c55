using UnityEngine;



using Logic;
using View;
using View.Logic;

namespace View.Actors
{
	/// <summary>
	/// Passer-by actor with no behaviour beyond CharacterActor.
	/// </summary>
	[AddComponentMenu("Kingdom/View/Actors/Character Passerby Actor")]
	[DisallowMultipleComponent]
	public class CharacterPasserbyActor : CharacterActor
	{
		
	}
}
