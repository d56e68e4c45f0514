/*
 * Builds a physics scene from bare GameObjects: a SoundTrack with one track, a trigger volume
 * under it, a wall that destroys itself on contact, and a tagged body moving at 5 units/s along
 * +x. Starting at x = −3, the body is at −0.5 after 0.5 s, overlapping the unit cave box at the
 * origin, so the cave track plays. At 1 s it is at x = 2 and has left the box, so the music stops.
 * Its hull's front face reaches the wall's face at x = 3.5 at 1.2 s, so by 1.3 s the wall has been
 * removed.
 */
using GameFramework.Audio.Components;
using GameFramework.GameObjects.Components;
using UnityEngine;
using Xunit;

namespace GaldaRix.Tests
{
    /// <summary>
    /// Level objects that act on contact, moved through the frame loop's physics.
    /// </summary>
    public class PhysicsTests
    {
        [Fact]
        public void AVolumeSwitchesTheSoundTrackWhileABodyIsInsideAndAWallGoesOnCollision()
        {
            using (var game = new TestGame().Start())
            {
                var music = new GameObject("Music").AddComponent<SoundTrack>();
                // FromJsonOverwrite fills the serialized private _tracks list with a single track
                // named "Cave", loaded from the resource path "Audio/Cave".
                JsonUtility.FromJsonOverwrite("{\"_tracks\":[{\"Name\":\"Cave\",\"Clip\":\"Audio/Cave\"}]}", music);
                var cave = new GameObject("Cave");
                cave.transform.SetParent(music.transform, false);
                cave.AddComponent<BoxCollider>().isTrigger = true;
                // A layer mask of ~0 has every bit set, so bodies on any layer count.
                cave.AddComponent<SoundTrackVolume>().layers = ~0;

                var wall = new GameObject("Wall");
                wall.transform.position = new Vector3(4f, 0f, 0f);
                wall.AddComponent<BoxCollider>();
                var destroy = wall.AddComponent<DelayDestroy>();
                destroy.DelayStartType = DelayDestroy.DelayType.OnCollision;
                destroy.TagName = "Player";
                // With no delay, and TagName matching the body's "Player" tag, the wall is
                // destroyed on the first collision.
                destroy.Delay = 0f;

                var player = new GameObject("Player") { tag = "Player" };
                player.transform.position = new Vector3(-3f, 0f, 0f);
                player.AddComponent<Rigidbody>().velocity = new Vector3(5f, 0f, 0f);
                // The hull is a child collider; with the Rigidbody on the parent, the two move and
                // collide as one compound body.
                new GameObject("Hull").AddComponent<BoxCollider>().transform.SetParent(player.transform, false);

                var source = music.GetComponent<AudioSource>();
                game.Run(0.5f);
                Assert.True(source.isPlaying);
                Assert.Equal("Cave", source.clip.name);
                game.Run(0.5f);
                Assert.False(source.isPlaying);
                // Unity's overloaded equality reports a destroyed object as null, which is how the
                // wall's removal is checked.
                Assert.True(wall != null);
                game.Run(0.3f);
                Assert.True(wall == null);
            }
        }
    }
}
