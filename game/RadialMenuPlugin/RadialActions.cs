/*
 * A Unity component with no behaviour of its own; it only stores three public fields, which Unity
 * serializes and shows in the Inspector.
 */
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace RadialMenuPlugin
{

    [System.Serializable]
    public class RadialActions : MonoBehaviour
    {
        public bool isBullet;
        public SpriteRenderer backgroundSprite;
        public GameObject targetObject;
    }
}
