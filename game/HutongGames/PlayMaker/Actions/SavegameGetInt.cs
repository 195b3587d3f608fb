/*
 * This PlayMaker action reads saved integers from the game's SaveGameManager. For each key and
 * variable pair in the compound array, it writes the saved value into the matching variable, then
 * finishes.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Savegame")]
    [Tooltip("Returns the value corresponding to key in the preference file if it exists.")]
    public class SavegameGetInt : FsmStateAction
    {
        [CompoundArray("Count", "Key", "Variable")]
        [Tooltip("Case sensitive key.")]
        public FsmString[] keys;

        [UIHint(UIHint.Variable)]
        public FsmInt[] variables;

        public override void Reset()
        {
            keys = new FsmString[1];
            variables = new FsmInt[1];
        }

        public override void OnEnter()
        {
            for (int i = 0; i < keys.Length; i++) {
                // A pair whose key is None or empty is skipped, so its variable is left unchanged.
                // Otherwise, GetInt is called with 0 as the default.
                if (!this.keys[i].IsNone && !this.keys[i].Value.Equals(string.Empty)) {
                    this.variables[i].Value = GameManager.Instance.SaveGameManager.GetInt(this.keys[i].Value, 0);
                }
            }
            Finish();
        }
    }
}
