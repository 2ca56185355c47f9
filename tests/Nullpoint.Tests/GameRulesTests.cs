/*
 * Checks small game rules one at a time, each on its own objects with no level loaded. It covers
 * the pause lock, which holds while any token is still taken, and how a level's settings pick a
 * scene or throw. It also covers wildcard path matching, a weapon hit on a health module, and
 * dealing weighted qualities from a deck with exclusions. The constructor and Dispose both reset
 * the player loop, so the frame stepping in one test cannot leak into the next. The "Global state"
 * collection keeps these tests from running beside other tests that use the same statics.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Scenes;
using RENNOTIA.Nullpoint.Utilities;
using RENNOTIA.Nullpoint.Utility;
using UnityEngine;
using Xunit;
using SceneManager = RENNOTIA.Nullpoint.Scenes.SceneManager;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The small rules the jobs rest on: the pause lock, picking a level's scene, the scene
    /// listing's wildcard filters, a weapon hit on health, and drawing crew qualities from a deck.
    /// </summary>
    [Collection("Global state")]
    public class GameRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one.
        /// </summary>
        public GameRulesTests()
        {
            PlayerLoop.Reset();
        }

        /// <summary>
        /// Resets again on the way out, so a later test outside this class also starts with a fresh
        /// loop.
        /// </summary>
        public void Dispose()
        {
            PlayerLoop.Reset();
        }

        [Fact]
        public void TheGameStaysStoppedUntilEveryMenuThatPausedItHasLetGo()
        {
            PauseManager pause = new GameObject("PauseManager").AddComponent<PauseManager>();

            pause.RequestPause(LockToken.PauseMenu);
            pause.RequestPause(LockToken.NewSurvivorMenu);
            pause.RequestUnpause(LockToken.PauseMenu);
            // A menu releasing a token it never took does not end the other's pause either.
            pause.RequestUnpause(LockToken.ErrorState);
            // The clock is read after all the requests, so the ten frames below must leave it
            // unchanged while one token is still held.
            float stoppedAt = Time.time;
            PlayerLoop.Step(10);

            Assert.True(pause.IsPaused);
            Assert.Equal(stoppedAt, Time.time);

            // Only releasing the last held token lets the loop advance time again.
            pause.RequestUnpause(LockToken.NewSurvivorMenu);
            PlayerLoop.Step(10);

            Assert.False(pause.IsPaused);
            Assert.True(Time.time > stoppedAt);
        }

        [Fact]
        public void ALevelsSettingsPickTheSceneWhoseEntityMatchesAllThreeTypesOrThrow()
        {
            // Only the generator type differs between these two settings, and it alone chooses
            // between the generated scene and the save-game scene.
            Scene generated = SceneManager.Instance.GetScene(new LevelSettings(TilesetType.Shell01, GameType.Substrate, GeneratorType.Dungen));
            Scene restored = SceneManager.Instance.GetScene(new LevelSettings(TilesetType.Shell01, GameType.Substrate, GeneratorType.SaveGame));

            Assert.Equal("Substrate_Shell01", generated.SceneID);
            Assert.Equal("Substrate_Shell01_SaveGame", restored.SceneID);
            // No scene has the Shell02 tileset with these types, so the lookup throws rather than
            // returning null.
            Assert.Throws<NullpointContentException>(() =>
                SceneManager.Instance.GetScene(new LevelSettings(TilesetType.Shell02, GameType.Substrate, GeneratorType.Dungen)));
        }

        [Fact]
        public void WildcardsMatchTheWholePathWithStarForAnyRunAndQuestionMarkForOneCharacter()
        {
            Assert.True(StringUtil.MatchWildcardString("Assets/Scenes/Debug/*", "Assets/Scenes/Debug/Test.unity"));
            Assert.True(StringUtil.MatchWildcardString("*/Debug/*", "Assets/Scenes/Debug/Test.unity"));
            // A star may match nothing, and backs off to let the rest match.
            Assert.True(StringUtil.MatchWildcardString("A*b*", "Ab"));
            Assert.True(StringUtil.MatchWildcardString("*.unity", "a.unity.unity"));
            Assert.True(StringUtil.MatchWildcardString("Level0?", "Level07"));

            // "?" needs exactly one character, so a path one character short fails.
            Assert.False(StringUtil.MatchWildcardString("Level0?", "Level0"));
            // Matching is case-sensitive.
            Assert.False(StringUtil.MatchWildcardString("Assets/*", "assets/Scenes"));
            // The pattern must cover the whole path, so a match that stops at "Debug" while
            // "/Test.unity" follows fails.
            Assert.False(StringUtil.MatchWildcardString("*/Debug", "Assets/Scenes/Debug/Test.unity"));
            // A literal pattern is not a prefix match.
            Assert.False(StringUtil.MatchWildcardString("Assets", "Assets/Scenes"));
        }

        [Fact]
        public void AHitTakesItsDamageFromTheTargetsHealthUnlessTheTargetIsDeadOrHasNone()
        {
            var source = new GameObject("Gun");
            source.transform.position = new Vector3(3, 0, 0);
            var target = new GameObject("Monster");
            // The object stays inactive while its components are added and MaxHealth is set, so
            // Unity wakes them only once that value is in place.
            target.SetActive(false);
            // The LOS system perceives it through its Rigidbody.
            target.AddComponent<Rigidbody>();
            DestructableEntity entity = target.AddComponent<DestructableEntity>();
            HealthModule health = target.AddComponent<HealthModule>();
            health.MaxHealth = 10f;
            target.SetActive(true);
            DamageData hit = null;
            // Keeps the DamageData the module passes to its listeners, so the test can check what
            // the hit carried.
            health.DamagedEvent += dd => hit = dd;

            Assert.True(CombatEvalUtils.DealDamage(entity, 4f, new DamageData(), source.transform));
            // 10 max health minus the 4 damage leaves 6.
            Assert.Equal(6f, health.CurrentHealth());
            Assert.Equal(4f, hit.damage);
            // The hit's origin is taken from the source transform's position.
            Assert.Equal(new Vector3(3, 0, 0), hit.origin);

            // Once the target is dead, DealDamage reports false and the health stays at 6.
            health.Die();
            Assert.False(CombatEvalUtils.DealDamage(entity, 4f, new DamageData(), source.transform));
            Assert.Equal(6f, health.CurrentHealth());

            var wall = new GameObject("Wall");
            wall.AddComponent<Rigidbody>();
            DestructableEntity wallEntity = wall.AddComponent<DestructableEntity>();
            // An entity with no HealthModule cannot be damaged, so the call reports false.
            Assert.False(CombatEvalUtils.DealDamage(wallEntity, 4f, new DamageData(), source.transform));
        }

        /// <summary>
        /// A minimal weighted pair with settable members, so deck entries can be written inline.
        /// </summary>
        class Weighted : IWeightedPair<string>
        {
            public string Value { get; set; }
            public float Weight { get; set; }
        }

        [Fact]
        public void TheDeckNeverDealsAnExcludedQualityAndDealsEveryOneWithinAPass()
        {
            // The test expects the 10 to scale weights into copies: 0.2 gives 2 Brave, 0.1 gives 1
            // Nervous, and 0.01 gives 0.1, which rounds to none.
            var deck = new Deck<string>(new[]
            {
                new Weighted { Value = "Brave", Weight = 0.2f },
                new Weighted { Value = "Nervous", Weight = 0.1f },
                new Weighted { Value = "Rare", Weight = 0.01f },
            }, 10);

            // One pass is 2 + 1 + 1 cards: a weight that rounds to no copies still has one.
            var dealt = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                dealt.Add(deck.NextUnique(null));
            }
            // Deal order is random, so the cards are sorted with an ordinal comparer before being
            // compared with a fixed list.
            dealt.Sort(StringComparer.Ordinal);
            Assert.Equal(new[] { "Brave", "Brave", "Nervous", "Rare" }, dealt);

            var exclude = new List<string> { "Brave", "Nervous" };
            for (int i = 0; i < 6; i++)
            {
                // With Brave and Nervous excluded, Rare comes back on each of six draws, though a
                // pass holds only one Rare.
                Assert.Equal("Rare", deck.NextUnique(exclude));
            }

            exclude.Add("Rare");
            // When every quality is excluded the deck returns null instead of dealing anything.
            Assert.Null(deck.NextUnique(exclude));
        }
    }
}
