/*
 * This PlayMaker action reads saved booleans from the game's SaveGameManager. For each key and
 * variable pair in the compound array, it stores the saved value in the matching variable, then
 * finishes.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Savegame")]
    [Tooltip("Returns the value corresponding to key in the preference file if it exists.")]
    public class SavegameGetBool : FsmStateAction
    {
        [CompoundArray("Count", "Key", "Variable")]
        [Tooltip("Case sensitive key.")]
        public FsmString[] keys;

        [UIHint(UIHint.Variable)]
        public FsmBool[] variables;

        public override void Reset()
        {
            keys = new FsmString[1];
            variables = new FsmBool[1];
        }

        public override void OnEnter()
        {
            for (int i = 0; i < keys.Length; i++) {
                // A pair whose key is None or empty is skipped, and its variable keeps its old
                // value. Otherwise, GetBool is called with false as the default.
                if (!this.keys[i].IsNone && !this.keys[i].Value.Equals(string.Empty)) {
                    this.variables[i].Value = GameManager.Instance.SaveGameManager.GetBool(this.keys[i].Value, false);
                }
            }
            Finish();
        }
    }
}
