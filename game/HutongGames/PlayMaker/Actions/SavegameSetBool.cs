/*
 * This PlayMaker action writes boolean values into the game's SaveGameManager. Each non-empty key
 * in the compound array is stored with the value at the same index, then the action finishes.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Savegame")]
    [Tooltip("Sets the value of the preference identified by key.")]
    public class SavegameSetBool : FsmStateAction
    {
        [CompoundArray("Count", "Key", "Value")]
        [Tooltip("Case sensitive key.")]
        public FsmString[] keys;

        public FsmBool[] values;

        public override void Reset()
        {
            keys = new FsmString[1];
            values = new FsmBool[1];
        }

        public override void OnEnter()
        {
            for (int i = 0; i < keys.Length; i++) {
                // values is indexed with the same i as keys, so both arrays must be the same
                // length. Keys that are None or empty write nothing.
                if (!this.keys[i].IsNone && !this.keys[i].Value.Equals(string.Empty)) {
                    GameManager.Instance.SaveGameManager.SetBool(this.keys[i].Value, this.values[i].Value);
                }
            }
            Finish();
        }
    }
}
