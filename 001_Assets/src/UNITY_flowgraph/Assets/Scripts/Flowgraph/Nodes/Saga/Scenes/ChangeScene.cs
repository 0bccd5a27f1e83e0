/*
 * Flowgraph node that, on Sync, turns the sceneId enum value into a scene name by looking up the
 * public static field of SceneIDs with the same name. It then loads that scene asynchronously or
 * directly, depending on async.
 */
using System.Reflection;

namespace flowgraph.nodes.saga.scene
{
    [System.Serializable]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnSceneNotFound", AnchorType.Event)]
    public class ChangeScene : Node
    {
        public ESceneIDs sceneId;
        public bool async = true;
        public void Sync()
        {
            // Reflection ties ESceneIDs to SceneIDs by name, so an enum value with no matching
            // public static field yields null and the load is skipped.
            FieldInfo field = typeof(SceneIDs).GetField(sceneId.ToString(), BindingFlags.Static | BindingFlags.Public);
            if(field != null)
            {
                // GetValue takes null because the field is static, and its value is cast to the
                // scene name string.
                string sceneName = (string)field.GetValue(null);
                if (async)
                {
                    SceneManager.sharedManager.changeSceneAsync(sceneName, null);
                }
                else
                {
                    SceneManager.sharedManager.changeScene(sceneName, null);
                }
            }
        }
    }
}
