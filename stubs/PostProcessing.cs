// Stand-in for Unity's post-processing stack (UnityEngine.PostProcessing), a renderer's effect stack: the
// profile holds its settings and nothing is drawn.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }

    public class PostProcessingProfile
    {
        public VignetteModel vignette = new VignetteModel();
    }

    public class VignetteModel
    {
        public bool enabled;
    }
}
