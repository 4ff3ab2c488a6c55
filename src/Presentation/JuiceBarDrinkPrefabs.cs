/*
 * Asset listing which prefab to use for each juice resource type, edited as a reorderable
 * inspector list.
 */
using System;
using Data.PlayerProfile;
using UnityEngine;

namespace Presentation
{
  [CreateAssetMenu(menuName = "Kingdom/Lists/List of: JuiceDrinkPrefab")]
  public class JuiceBarDrinkPrefabs : ScriptableObject
  {
    [Serializable]
    public struct JuiceDrinkPrefab
    {
      public ResourceType juice;
      public GameObject   prefab;
    }

    [InspectorHelpers.ReorderableList]
    public JuiceDrinkPrefab[] array;
  }
}
