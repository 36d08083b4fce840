/*
 * Maps IngameEffectType values to pooled prefab names and spawns and despawns them through
 * PoolManager.PoolOfIngameEffects. The static constructor fills a table keyed by the enum's
 * integer value, so the table must follow IngameEffectType's numbering. Get returns an empty
 * string for an unmapped value, and GetSpawnedObject passes that name straight to the pool.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

namespace DorteRia
{
	public static class SpawnStringIngameEffect
	{
		/// <summary>
		/// The keys are IngameEffectType integer values, 0 through 37, each mapped to a pool prefab
		/// name.
		/// </summary>
		static Dictionary<int, string> dicSpawnStringType;

		static SpawnStringIngameEffect()
		{
			dicSpawnStringType = new Dictionary<int, string>();
			
			// Add throws on a repeated key. Any exception here fails the static constructor, and
			// the class can then no longer be used.
			dicSpawnStringType.Add( 0 , "eff_roll_the_toy_ball" );
			dicSpawnStringType.Add( 1 , "ChipRed" );
			dicSpawnStringType.Add( 2 , "ChipYellow" );
			dicSpawnStringType.Add( 3 , "ChipGreen" );
			dicSpawnStringType.Add( 4 , "ChipCyan" );
			dicSpawnStringType.Add( 5 , "ChipBlue" );
			dicSpawnStringType.Add( 6 , "ChipPurple" );
			dicSpawnStringType.Add( 7 , "Firework1" );
			dicSpawnStringType.Add( 8 , "Firework2" );
			dicSpawnStringType.Add( 9 , "Firework3" );
			dicSpawnStringType.Add( 10 , "ToyBall" );
			dicSpawnStringType.Add( 11 , "RainbowBall" );
			dicSpawnStringType.Add( 12 , "eff_collecting_toy_mouse" );
			dicSpawnStringType.Add( 13 , "eff_burst_star_ingame" );
			dicSpawnStringType.Add( 14 , "GrassTile1" );
			dicSpawnStringType.Add( 15 , "GrassTile2" );
			dicSpawnStringType.Add( 16 , "SpringJail1" );
			dicSpawnStringType.Add( 17 , "SpringJail2" );
			dicSpawnStringType.Add( 18 , "SpringJail3" );
			dicSpawnStringType.Add( 19 , "Box1" );
			dicSpawnStringType.Add( 20 , "Box2" );
			dicSpawnStringType.Add( 21 , "Box3" );
			dicSpawnStringType.Add( 22 , "Box4" );
			dicSpawnStringType.Add( 23 , "Box5" );
			dicSpawnStringType.Add( 24 , "HorizontalBomb" );
			dicSpawnStringType.Add( 25 , "VerticalBomb" );
			dicSpawnStringType.Add( 26 , "RoundBomb" );
			dicSpawnStringType.Add( 27 , "eff_1x4" );
			dicSpawnStringType.Add( 28 , "eff_2x2" );
			dicSpawnStringType.Add( 29 , "eff_3x3" );
			dicSpawnStringType.Add( 30 , "eff_4x1" );
			dicSpawnStringType.Add( 31 , "eff_boxpop" );
			dicSpawnStringType.Add( 32 , "eff_grasspop" );
			dicSpawnStringType.Add( 33 , "eff_topui_collect" );
			dicSpawnStringType.Add( 34 , "eff_tile_highlight" );
			dicSpawnStringType.Add( 35 , "eff_hint_outline" );
			dicSpawnStringType.Add( 36, "ToastMessageLevelClear");
			dicSpawnStringType.Add( 37, "ToastMessageShuffle");
		}

		public static string Get( IngameEffectType type )
		{
			// Checking ContainsKey first avoids KeyNotFoundException, so an enum value cast to 38
			// returns string.Empty.
			if(dicSpawnStringType.ContainsKey( (int)type ) == false)
				return string.Empty;

			return dicSpawnStringType[(int)type];
		}

		public static GameObject GetSpawnedObject( IngameEffectType type )
		{
			// The name comes from Get, so an unmapped type reaches the pool as an empty name.
			return PoolManager.PoolOfIngameEffects.Spawn(Get(type)).gameObject;
		}
		public static void Despawn( Transform instance)
		{
			PoolManager.PoolOfIngameEffects.Despawn( instance );
		}
		public static void Despawn( Transform instance, float seconds)
		{
			PoolManager.PoolOfIngameEffects.Despawn( instance,seconds );
		}
		public static bool IsEnablePool()
		{
			return PoolManager.IsEnablePoolOfIngameEffects;
		}

		public static void DespawnAll()
		{
			PoolManager.PoolOfIngameEffects.DespawnAll();
		}
	}
}
