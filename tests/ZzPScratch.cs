using System;
using System.Linq;
using UnityEngine;
using Xunit;
namespace Game.Tests
{
    public class ZzPScratch
    {
        [Fact]
        public void AnimProbe()
        {
            EngineHost.Reset();
            EngineHost.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p-x-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(EngineHost.persistentDataPath);
            GameObject scene = null;
            EngineHost.RegisterScene("MainGame", () => scene = Example.Scenes.BuildMainGame());
            Example.Scenes.BuildPersistent(false);
            EngineHost.Run(3, 0.1f);
            var core = scene.GetComponent<Logic.Core.IGameCore>();
            var v = core.personManager.CreateVisitor("Club", Logic.Persons.Person.EntranceMode.ImmediateEntrance);
            for (int i = 0; i < 80; i++)
            {
                EngineHost.Step(0.1f);
                var a = GameObject.Find("Rooms").GetComponentsInChildren<View.Actors.CharacterActor>().FirstOrDefault(x => x.name.StartsWith("C:" + v.id + " "));
                if (a == null || i % 5 != 0) continue;
                var an = a.GetComponent<Animator>();
                var f = typeof(Animator).GetField("clip", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                var clip = f.GetValue(an) as AnimationClip;
                Console.Error.WriteLine("DBG " + i + " " + v.state + " ctrl=" + (an.runtimeAnimatorController != null) + " en=" + an.enabled + " state=" + an.GetCurrentAnimatorStateInfo(0).IsName("Social") + " clip=" + (clip == null ? "null" : clip.name + "/" + clip.length + "/" + (clip.events == null ? -1 : clip.events.Length)) + " loops=" + typeof(View.AnimatorHelpers.AnimationCompleteRouter).GetField("loopsCompleted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(a.GetComponent<View.AnimatorHelpers.AnimationCompleteRouter>()) + " t=" + typeof(Animator).GetField("clipTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(an) + " sp=" + an.speed + " jobs=" + string.Join("|", ((System.Collections.IList)typeof(View.Actors.CharacterActor).GetField("jobsQueue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(a)).Cast<object>().Select(o => o.GetType().Name)));
            }
        }
    }
}
