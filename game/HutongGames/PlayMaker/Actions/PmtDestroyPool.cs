/*
 * This PlayMaker action destroys one SpawnPool, found through PoolManager.Pools by the name held
 * in poolName, and finishes in the same frame it enters.
 */
using HutongGames.PlayMaker;
using PathologicalGames;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Path-o-logical/Pool Manager 2")]
    [HelpUrl("https://hutonggames.fogbugz.com/default.asp?W845")]
	[Tooltip("Destroys a SpawnPool in PoolManager.Pools including all instances and references as well as the GameObject.\nIMPORTANT: This is going to destroy the instances, NOT despawn. Make sure you only do this when performance is not an issue, such as when a level ends or a new level is loaded.")]
	public class PmtDestroyPool : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The name of the pool to destroy")]
        public FsmString poolName;

		public override void Reset()
		{
			// Reset leaves poolName null, and OnEnter reads poolName.Value, so a pool name must be
			// assigned before the state runs.
			poolName = null;
		}
		
		public override void OnEnter()
		{
            PoolManager.Pools.Destroy(this.poolName.Value);
            Finish();
        }
	}
}
