using System;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace POSApp.Controls
{   /// <summary>
    /// Enables VisualTargetPresentationSource to be created on the UI thread.
    /// </summary>
    public class VisualTargetPresentationSource : PresentationSource
    {
        /// <summary>
        /// Initializes a new <see cref="VisualTargetPresentationSource" />
        /// on the UI thread.
        /// </summary>
        /// <param name="hostVisual">The visual for which this presentation source is being
        /// created.</param>
        public VisualTargetPresentationSource(HostVisual hostVisual)
        {
            // The VisualTarget is built from the HostVisual passed in, so it belongs to whatever
            // thread calls this constructor, which should be the thread that will own the root
            // visual.
            _visualTarget = new VisualTarget(hostVisual);
            // Registers this source so PresentationSource.FromVisual can find it; Dispose calls
            // RemoveSource to undo this.
            AddSource();
        }

        /// <summary>
        /// Gets a value that we calculate and store upon setting the RootVisual. Will be set
        /// to Width=0 Height=0 if not a RootVisual type we know how to size.
        /// </summary>
        public Size DesiredSize { get; private set; }

        #region RootVisual

        /// <summary>
        /// Gets the visual that is set as the root of this presentation source.
        /// </summary>
        /// <value>The root visual.</value>
        public override Visual RootVisual
        {
            get { return _visualTarget.RootVisual; }
            set
            {
                // Occurs when Reparenting is required to display the visual
                // within a hosting Window.
                Visual oldRoot = _visualTarget.RootVisual;
                // The root is swapped before RootChanged so the base class sees the new visual
                // already attached to the composition target.
                _visualTarget.RootVisual = value;
                RootChanged(oldRoot, value);

                // Only a RadBusyIndicator is measured; any other root leaves DesiredSize at 0x0,
                // so a host that sizes itself from DesiredSize collapses for other visuals.
                if (value is RadBusyIndicator)
                {
                    ((RadBusyIndicator)value).Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                    ((RadBusyIndicator)value).Arrange(new Rect(((RadBusyIndicator)value).DesiredSize));
                    // Measuring with infinite space gives the indicator's natural size, and
                    // arranging at that size makes it render without a layout pass from a parent.
                    DesiredSize = ((RadBusyIndicator)value).DesiredSize;
                }
                else
                {
                    DesiredSize = new Size(0, 0);
                }
            }
        }
        #endregion

        /// <summary>
        /// When implemented in a derived class, returns class-specific 
        /// <see cref="T:System.Windows.Media.CompositionTarget" />.
        /// </summary>
        /// <returns>
        /// <see cref="T:System.Windows.Media.CompositionTarget" /> for the presentation source, or null.
        /// </returns>
        protected override CompositionTarget GetCompositionTargetCore()
        {
            return _visualTarget;
        }

        #region IsDisposed

        /// <summary>	
        /// Gets a value indicating whether this instance is disposed.	
        /// </summary>	
        /// <value>
        /// 	<c>true</c> if this instance is disposed; otherwise, <c>false</c>.	
        /// </value>
        public override bool IsDisposed
        {
            get { return _isDisposed; }
        }

        #endregion

        /// <summary>
        /// Internal only, so the owner must call it when the host is torn down; IsDisposed stays
        /// false until then.
        /// </summary>
        internal void Dispose()
        {
            RemoveSource();
            _isDisposed = true;
        }

        #region Private Fields	

        private VisualTarget _visualTarget;
        private bool _isDisposed;

        #endregion

    }
}
