/*
 * Hands out preallocated shared models indexed by the low 8 bits of the ID, falling back to slot 0
 * for any empty slot.
 */
using ImageGear.Core;

namespace A
{
    internal abstract class SharedColorSpaceModel : NL
    {
        protected static SharedColorSpaceModel[] Instances;
        public SharedColorSpaceModel(ImGearColorSpaceIDs colorSpaceId)
            : base(colorSpaceId, true)
        {

        }
        static SharedColorSpaceModel()
        {
            SharedColorSpaceModel.Instances = new SharedColorSpaceModel[255];
            // Only slot 2 is filled here, so every Create call whose masked ID is 2 returns this
            // same VL instance.
            SharedColorSpaceModel.Instances[2] = new VL();
        }
        public static SharedColorSpaceModel Create(ImGearColorSpaceIDs colorSpaceId)
        {
            int id = ((int)(colorSpaceId)) & 255;
            // An unfilled slot returns whatever slot 0 holds rather than creating a model.
            if (SharedColorSpaceModel.Instances[id] == null)
            {
                return SharedColorSpaceModel.Instances[0];
            }
            return SharedColorSpaceModel.Instances[id];
        }

    }
}
