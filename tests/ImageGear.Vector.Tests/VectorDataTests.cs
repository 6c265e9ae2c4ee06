using Xunit;

namespace ImageGear.Vector.Tests
{
    /// <summary>
    /// A drawing built and read back through the object model, over the kernel stand-in.
    /// </summary>
    public class VectorDataTests
    {
        [Fact]
        public void EntityMadeInDrawingIsFoundByIdWithItsTypeAndRadius()
        {
            using (ImGearVectorData data = new ImGearVectorData())
            {
                data.Init();
                data.CreateEntity(ImGearVectEntities.TEXT).Id = "label";
                ImGearVectorEntityArc arc = (ImGearVectorEntityArc)data.CreateEntity(ImGearVectEntities.ARC);
                arc.Id = "wheel";
                arc.RadiusX = 2.5f;

                int index = data.FindEntityIndex("wheel", 0);
                Assert.Equal(1, index);
                ImGearVectorEntity found = data.GetEntity(index);
                Assert.Equal(ImGearVectEntities.ARC, found.Type);
                Assert.Equal("wheel", found.Id);
                Assert.Equal(2.5f, ((ImGearVectorEntityArc)found).RadiusX);
            }
        }
    }
}
