using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    // EditModelManager.RegulateCenter puts an uploaded model's origin in the middle of its bounding box, its parts staying where they are.
    [Collection("Engine")]
    public class EditModelManagerTests
    {
        static GameObject Part(Transform parent, float x)
        {
            GameObject part = GameObject.CreatePrimitive(PrimitiveType.Cube);
            part.transform.SetParent(parent, true);
            part.transform.position = new Vector3(x, 0, 0);
            return part;
        }

        [Fact]
        public void AModelIsCentredOnItsBoundingBoxWithItsPartsInPlace()
        {
            Engine.Reset();
            // Parts from -0.5 to 6.5 (the box's middle is 3, the mean of the part centres 10 / 3); the one at 6 hangs under the one at 4.
            GameObject model = new GameObject("model");
            GameObject left = Part(model.transform, 0), middle = Part(model.transform, 4), right = Part(middle.transform, 6);
            Singleton<UploadModelManager>.Instance.model = model;
            new GameObject("EditModelManager").AddComponent<EditModelManager>().RegulateCenter(model);

            Assert.Equal(3f, model.transform.position.x, 3);
            Assert.Equal(new[] { 0f, 4f, 6f }, new[] { left.transform.position.x, middle.transform.position.x, right.transform.position.x });
            Engine.Reset();
        }
    }
}
