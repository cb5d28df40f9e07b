/*
 * A single device reading, made of a PlotScalarCode and its latest PlotPoint, that tells bound
 * listeners when either one is replaced. VitalsFactory turns these into VitalSign objects.
 */
using System;
using System.ComponentModel;

namespace Lorviren.Cloud.Plotting
{
    public class PlotScalar : INotifyPropertyChanged
    {
        #region Implementation

        // ReSharper disable once InconsistentNaming
        private PlotScalarCode code;
        public PlotScalarCode Code
        {
            get => this.code;
            set
            {
                // An unchanged code raises no PropertyChanged event.
                if (this.code == value) return;
                this.code = value;
                this.OnPropertyChanged("Code");
            }
        }
        // ReSharper disable once InconsistentNaming
        private PlotPoint point;
        public PlotPoint Point
        {
            get => this.point;
            set
            {
                // PlotPoint does not override Equals, so this compares references. Editing the
                // current point in place and assigning it again raises nothing.
                if (Equals(this.point, value)) return;
                this.point = value;
                this.OnPropertyChanged("Point");
            }
        }
        #endregion
        #region INotifyPropertyChanged implementation

        /// <summary>
        /// The event's backing field is excluded from binary serialization, so subscribers are not
        /// serialized with the scalar.
        /// </summary>
        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            // The handler is copied into a local first, so a subscriber removed mid-call cannot
            // leave a null to invoke.
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
