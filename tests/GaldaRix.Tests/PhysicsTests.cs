using System.Collections.Generic;
using GameFramework.GameObjects.Components;
using UnityEngine;
using Xunit;

namespace GaldaRix.Tests
{
    public class PhysicsTests
    {
        [Fact]
        public void TriggersAndCollisionsReachTheCollidersAndTheRigidbodysObject()
        {
            using (var game = new TestGame().Start())
            {
                new GameObject("Zone").AddComponent<BoxCollider>().isTrigger = true;
                var wall = new GameObject("Wall");
                wall.transform.position = new Vector3(4f, 0f, 0f);
                wall.AddComponent<BoxCollider>();
                var destroy = wall.AddComponent<DelayDestroy>();
                destroy.DelayStartType = DelayDestroy.DelayType.OnCollision;
                destroy.TagName = "Player";
                destroy.Delay = 0f;

                var mover = new GameObject("Mover") { tag = "Player" };
                mover.transform.position = new Vector3(-3f, 0f, 0f);
                mover.AddComponent<Rigidbody>().velocity = new Vector3(5f, 0f, 0f);
                var log = mover.AddComponent<ContactLog>();
                new GameObject("Hull").AddComponent<BoxCollider>().transform.SetParent(mover.transform, false);

                game.Run(0.5f);
                Assert.Equal(new[] { "enter Zone" }, log.Events);
                game.Run(0.5f);
                Assert.Equal(new[] { "enter Zone", "exit Zone" }, log.Events);
                Assert.True(wall != null);
                game.Run(0.3f);
                Assert.Equal(new[] { "enter Zone", "exit Zone", "hit Wall" }, log.Events);
                Assert.True(wall == null);
            }
        }

        [Fact]
        public void AScreenPointRayHitsTheNearestEnabledCollider()
        {
            using (var game = new TestGame().Start())
            {
                var camera = new GameObject("Camera").AddComponent<Camera>();
                camera.transform.position = new Vector3(0f, 0f, -10f);
                foreach (var z in new[] { 5f, 0f, -5f })
                {
                    var box = new GameObject("Box" + z);
                    box.transform.position = new Vector3(0f, 0f, z);
                    box.AddComponent<BoxCollider>().enabled = z > -5f;
                }

                RaycastHit hit;
                Assert.True(Physics.Raycast(camera.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f)), out hit));
                Assert.Equal("Box0", hit.collider.name);
                Assert.Equal(-0.5f, hit.point.z, 3);
                Assert.False(Physics.Raycast(camera.ScreenPointToRay(new Vector3(0f, 0f, 0f)), out hit));
            }
        }

        private sealed class ContactLog : MonoBehaviour
        {
            public readonly List<string> Events = new List<string>();

            private void OnTriggerEnter(Collider other)
            {
                Events.Add("enter " + other.name);
            }

            private void OnTriggerExit(Collider other)
            {
                Events.Add("exit " + other.name);
            }

            private void OnCollisionEnter(Collision collision)
            {
                Events.Add("hit " + collision.gameObject.name);
            }
        }
    }
}
