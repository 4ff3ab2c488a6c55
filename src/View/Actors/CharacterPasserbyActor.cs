/*
 * A passerby character actor that adds nothing beyond CharacterActor.
 */
using UnityEngine;




namespace View.Actors
{
	[AddComponentMenu("Kingdom/View/Actors/Character Passerby Actor")]
	[DisallowMultipleComponent]
	public class CharacterPasserbyActor : CharacterActor
	{
		
	}
}
