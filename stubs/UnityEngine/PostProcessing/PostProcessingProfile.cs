// Stands in for the PostProcessing stack's profile, models and GraphicsUtils (data only).
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public VignetteModel vignette = new VignetteModel();
        public BloomModel bloom = new BloomModel();
        public ScreenSpaceReflectionModel screenSpaceReflection = new ScreenSpaceReflectionModel();
        public AntialiasingModel antialiasing = new AntialiasingModel();
    }

    public abstract class PostProcessingModel
    {
        public bool enabled { get; set; }
    }

    public class ColorGradingModel : PostProcessingModel { }

    public class AmbientOcclusionModel : PostProcessingModel { }

    public class VignetteModel : PostProcessingModel { }

    public class BloomModel : PostProcessingModel { }

    public class ScreenSpaceReflectionModel : PostProcessingModel { }

    public class AntialiasingModel : PostProcessingModel { }

    public static class GraphicsUtils
    {
        /// <summary>
        /// Always calls Object.Destroy, whereas the stack's own version calls DestroyImmediate in
        /// the editor outside play mode.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
