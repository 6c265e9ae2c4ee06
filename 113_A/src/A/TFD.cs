/*
 * Builds the outline of a preset shape made of three circles. S defines two named formula entries
 * on the shared Formula object. R takes the paths the base class returns, defines a long chain of
 * further named formulas, and reads the centre, height and radius of each circle back from names
 * that chain defines. It then adds one closed path per circle to the same collection. The reads
 * come after the definitions they depend on, so the definition block must stay ahead of them.
 */
namespace A
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    internal class TFD : CRC
    {
        public TFD(OED entityContext, Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList avList, SCD shapeSize) : base(entityContext, shapeTransform, avList, shapeSize)
        {
        }

        /// <summary>
        /// Defines two named formula entries that are separate from every name R defines.
        /// </summary>
        protected override void S()
        {
            base.Formula.D(WLD.B(0xe17), WLD.B(0xe20));
            base.Formula.D(WLD.B(0xe35), WLD.B(0xe3e));
        }

        protected override ICollection<OHD> R(ICollection<KRC> zoneList)
        {
            // The base class's paths stay first in the result, and the three circle paths are
            // appended after them.
            ICollection<OHD> collection = base.R(zoneList);
            base.Formula.D(WLD.B(0xe51), WLD.B(0xe5c));
            base.Formula.D(WLD.B(0xe7d), WLD.B(0xe88));
            base.Formula.D(WLD.B(0xea9), WLD.B(0xeb2));
            base.Formula.D(WLD.B(0xecd), WLD.B(0xed6));
            base.Formula.D(WLD.B(0x43e1), WLD.B(0x43e6));
            base.Formula.D(WLD.B(0x440f), WLD.B(0x4414));
            base.Formula.D(WLD.B(0x443d), WLD.B(0x4442));
            base.Formula.D(WLD.B(0x445f), WLD.B(0x4464));
            double limit = base.V(WLD.B(0x1021));
            double adjustValue = base.V(WLD.B(0xea9));
            // Gives the same two names different expressions depending on a comparison. The value
            // compared is read back from the third name defined above. When it is strictly below
            // the limit, the first pair of expressions is used. For example, 5 against a limit of
            // 10 takes the first branch, while 10 against 10 goes to the else branch.
            if (adjustValue < limit)
            {
                base.Formula.D(WLD.B(0x4481), WLD.B(0x4486));
                base.Formula.D(WLD.B(0x449b), WLD.B(0x44a0));
            }
            else
            {
                base.Formula.D(WLD.B(0x4481), WLD.B(0x44b5));
                base.Formula.D(WLD.B(0x449b), WLD.B(0x44ca));
            }
            base.Formula.D(WLD.B(0x44df), WLD.B(0x44e4));
            base.Formula.D(WLD.B(0x44fd), WLD.B(0x4502));
            base.Formula.D(WLD.B(0x451b), WLD.B(0x4520));
            base.Formula.D(WLD.B(0x4537), WLD.B(0x453c));
            base.Formula.D(WLD.B(0x455d), WLD.B(0x4564));
            base.Formula.D(WLD.B(0x4579), WLD.B(0x4580));
            base.Formula.D(WLD.B(0x4595), WLD.B(0x459c));
            base.Formula.D(WLD.B(0x45bd), WLD.B(0x45c4));
            base.Formula.D(WLD.B(0x45dd), WLD.B(0x45e4));
            base.Formula.D(WLD.B(0x45fd), WLD.B(0x4604));
            base.Formula.D(WLD.B(0x461d), WLD.B(0x4624));
            base.Formula.D(WLD.B(0x463f), WLD.B(0x4646));
            base.Formula.D(WLD.B(0x4661), WLD.B(0x4668));
            base.Formula.D(WLD.B(0x4689), WLD.B(0x4690));
            base.Formula.D(WLD.B(0x46a5), WLD.B(0x46ac));
            base.Formula.D(WLD.B(0x46c5), WLD.B(0x46cc));
            base.Formula.D(WLD.B(0x46e5), WLD.B(0x46ec));
            base.Formula.D(WLD.B(0x4705), WLD.B(0x470c));
            base.Formula.D(WLD.B(0x4727), WLD.B(0x472e));
            base.Formula.D(WLD.B(0x4749), WLD.B(0x4750));
            base.Formula.D(WLD.B(0x4771), WLD.B(0x4778));
            base.Formula.D(WLD.B(0x4797), WLD.B(0x479e));
            base.Formula.D(WLD.B(0x47b9), WLD.B(0x47c0));
            base.Formula.D(WLD.B(0x47d9), WLD.B(0x47e0));
            base.Formula.D(WLD.B(0x47f9), WLD.B(0x4800));
            base.Formula.D(WLD.B(0x481b), WLD.B(0x4822));
            base.Formula.D(WLD.B(0x4843), WLD.B(0x484a));
            base.Formula.D(WLD.B(0x486b), WLD.B(0x4872));
            // Each circle's x is read through V, its y through W and its radius straight from
            // Formula.E. All three circles share the angle returned by X(), the IsCounterClockWise
            // flag and ShapeTransform.
            double rotationAngle = this.X();
            double firstX = base.V(WLD.B(0x4797));
            double firstY = base.W(WLD.B(0xecd));
            double firstRadius = base.Formula.E(WLD.B(0x4771));
            double secondX = base.V(WLD.B(0x47b9));
            double secondY = base.W(WLD.B(0x463f));
            double secondRadius = base.Formula.E(WLD.B(0x4749));
            double thirdX = base.V(WLD.B(0x47d9));
            double thirdY = base.W(WLD.B(0x4727));
            double thirdRadius = base.Formula.E(WLD.B(0x4595));
            // All three circles use the same call sequence, and each path is marked closed before
            // segments are added. The two AF calls share radius r. The first ends at x − 2r and
            // the second back at the start point (x, y), so with x = 100 and r = 20 the far end
            // point is at 60.
            WED firstPath = WED.GE(Shape.BindingElement, WLD.B(0x4891));
            firstPath.IsClosed = true;
            firstPath.UE();
            firstPath.XC(firstX, firstY, true);
            firstPath.AF(firstRadius, firstRadius, rotationAngle, false, IsCounterClockWise, firstX - firstRadius - firstRadius, firstY, true);
            firstPath.AF(firstRadius, firstRadius, rotationAngle, false, IsCounterClockWise, firstX, firstY, true);
            firstPath.WE(ShapeTransform);
            firstPath.VE();
            firstPath.UC();
            WED secondPath = WED.GE(Shape.BindingElement, WLD.B(0x48ac));
            secondPath.IsClosed = true;
            secondPath.UE();
            secondPath.XC(secondX, secondY, true);
            secondPath.AF(secondRadius, secondRadius, rotationAngle, false, IsCounterClockWise, secondX - secondRadius - secondRadius, secondY, true);
            secondPath.AF(secondRadius, secondRadius, rotationAngle, false, IsCounterClockWise, secondX, secondY, true);
            bool reversePath = secondPath.WE(ShapeTransform);
            secondPath.VE();
            secondPath.UC();
            WED thirdPath = WED.GE(Shape.BindingElement, WLD.B(0x48c7));
            thirdPath.IsClosed = true;
            thirdPath.UE();
            thirdPath.XC(thirdX, thirdY, true);
            thirdPath.AF(thirdRadius, thirdRadius, rotationAngle, false, IsCounterClockWise, thirdX - thirdRadius - thirdRadius, thirdY, true);
            thirdPath.AF(thirdRadius, thirdRadius, rotationAngle, false, IsCounterClockWise, thirdX, thirdY, true);
            thirdPath.WE(ShapeTransform);
            thirdPath.VE();
            thirdPath.UC();
            // Each circle is added with the Open XML normal fill mode.
            collection.Add(new OHD(firstPath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm));
            collection.Add(new OHD(secondPath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm));
            collection.Add(new OHD(thirdPath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm));
            return collection;
        }
    }
}
