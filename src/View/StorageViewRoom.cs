/*
 * Shows or hides pallet objects in a storage room according to how full the storage is, and
 * provides a helper that builds solid-colour textures. StorageRoomView hides every pallet in Awake
 * and subscribes to the static StorageUpdatedEvent. On each update it activates the pallets whose
 * capacityRatioToShow is at or below the reported ratio and hides the rest. OnDestroy removes the
 * subscription.
 */
using Core.EventSystem;
using Logic.PlayerProfile.Events;
using UnityEngine;

namespace View
{
	[AddComponentMenu("Kingdom/View/Storage Room View")]
	[DisallowMultipleComponent]
	public class StorageRoomView : MonoBehaviour
	{
		[System.Serializable]
		public struct PalletInfo
		{
			[Range(0.0f, 1.0f)]
			public float	capacityRatioToShow;
			public GameObject	palletObject;
		}

		[InspectorHelpers.ReorderableList]
		public PalletInfo[] pallets;

		private void Awake()
		{
			foreach (var pallet in pallets)
			{
				if (pallet.palletObject != null)
					pallet.palletObject.SetActive(false);
			}
			StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Event += OnStorageUpdatedEvent;
		}

		private void OnDestroy()
		{
			// Unsubscribing stops the static event from calling into a destroyed component.
			StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Event -= OnStorageUpdatedEvent;
		}

		private void OnStorageUpdatedEvent(int countTotal, int capacity, float capacityRatio)
		{
			// Only the ratio is used; the total count and the capacity are ignored.
			OnStorageUpdated(capacityRatio);
		}

		public void OnStorageUpdated(float capacityRatio)
		{
			if (pallets != null)
			{
				foreach (var pallet in pallets)
				{
					if (pallet.palletObject != null)
						pallet.palletObject.SetActive(capacityRatio >= pallet.capacityRatioToShow);
				}
			}
		}
	}

	public static class TextureHelper
	{
		public static Texture2D MakeColoredTexture(int width, int height, Color col)
		{
			// SetPixels takes one colour per pixel, so a 4×2 texture gets 8 copies of col.
			var px = new Color[width * height];

			for (int i = 0; i < px.Length; ++i)
			{
				px[i] = col;
			}

			var result = new Texture2D(width, height);
			result.SetPixels(px);
			// Apply uploads the pixel changes to the GPU; until it runs, the texture does not show
			// them.
			result.Apply();

			return result;
		}
	}
}
