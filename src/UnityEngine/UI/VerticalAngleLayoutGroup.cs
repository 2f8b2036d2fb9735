using UnityEngine.Serialization;
namespace UnityEngine.UI
{
    // A layout group that places its children in a vertical line along a circle sector.
    [AddComponentMenu("Layout/Vertical Angle Layout Group", 151)]
    public class VerticalAngleLayoutGroup : HorizontalOrVerticalAngleLayoutGroup
    {
		protected VerticalAngleLayoutGroup()
		{}

		public override void CalculateLayoutInputHorizontal()
		{
			base.CalculateLayoutInputHorizontal();
			// Unity runs the horizontal input pass before the vertical one, so only this pass
			// calls the base. The true argument lays children out vertically on both axes.
			CalcAlongAxis(0, true);
		}

		public override void CalculateLayoutInputVertical()
		{
			CalcAlongAxis(1, true);
		}

		public override void SetLayoutHorizontal()
		{
			SetChildrenAlongAxis(0, true);
		}

		public override void SetLayoutVertical()
		{
			SetChildrenAlongAxis(1, true);
		}
	}
}
