// Stand-in for Northwoods GoXam's RotatingTool: the tool that turns a node by its rotate handle.

namespace Northwoods.GoXam.Tool
{
    /// <summary>
    /// The stand-in diagram has no mouse tools, so nothing runs this tool; it keeps the angle it
    /// was last asked to rotate to and can cancel back to the angle it started from.
    /// </summary>
    public class RotatingTool
    {
        private double angle;

        /// <summary>The angle when the rotation started.</summary>
        public double OriginalAngle { get; private set; }

        /// <summary>Shows or removes the rotate handle of a part; the stand-in only removes it.</summary>
        public virtual void UpdateAdornments(Part part)
        {
            part?.SetAdornment("Rotate", null);
        }

        public virtual void DoCancel()
        {
            DoRotate(OriginalAngle);
            StopTool();
        }

        public void StopTool()
        {
            OriginalAngle = angle;
        }

        protected virtual void DoRotate(double newangle)
        {
            angle = newangle;
        }
    }
}
