// Stand-in for Unity's scene loading (UnityEngine.SceneManagement), with a stand-in for the build's scene
// list: a host registers a builder under each scene's name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> buildScenes = new Dictionary<string, Action>();

        /// <summary>Destroys the current scene's objects with their invokes and destroys, builds the scene, then
        /// calls Awake on the MonoBehaviours of its active objects. Time.timeScale and AudioListener.pause stay.</summary>
        public static void LoadScene(string sceneName)
        {
            var build = buildScenes[sceneName];
            foreach (var old in GameObject.scene) old.destroyed = true;
            GameObject.scene.Clear();
            Pending.all.Clear();
            build();
            foreach (var made in GameObject.scene.Where(o => o.activeSelf).ToList())
                foreach (var behaviour in made.components.OfType<MonoBehaviour>().ToList()) behaviour.Send("Awake");
        }
    }
}
