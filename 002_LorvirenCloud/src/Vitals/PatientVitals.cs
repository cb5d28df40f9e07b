/*
 * Holds the latest VitalSign for each of six vital kinds and raises PropertyChanged when one is
 * replaced. Update sends an incoming sign to its property by VitalsType, and Copy makes an
 * independent duplicate.
 */
using System.ComponentModel;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Scaffolding;

namespace Lorviren.Cloud.Vitals
{
    public class PatientVitals : INotifyPropertyChanged
    {
        public VitalSign Temperature {
            get => this.temperature;
            set
            {
                // VitalSign does not override Equals, so only assigning a different instance
                // raises the event.
                if (Equals(this.temperature, value)) return;
                this.temperature = value;
                this.OnPropertyChanged("Temperature");
            }
        }
        public VitalSign BloodPressureSystolic
        {
            get => this.bloodPressureSystolic;
            set
            {
                if (Equals(this.bloodPressureSystolic, value)) return;
                this.bloodPressureSystolic = value;
                this.OnPropertyChanged("BloodPressureSystolic");
            }
        }

        public VitalSign BloodPressureDiastolic
        {
            get => this.bloodPressureDiastolic;
            set
            {
                if (Equals(this.bloodPressureDiastolic, value)) return;
                this.bloodPressureDiastolic = value;
                this.OnPropertyChanged("BloodPressureDiastolic");
            }
        }
        public VitalSign Respiration
        {
            get => this.respiration;
            set
            {
                if (Equals(this.respiration, value)) return;
                this.respiration = value;
                this.OnPropertyChanged("Respiration");
            }
        }
        public VitalSign Pulse
        {
            get => this.pulse;
            set
            {
                if (Equals(this.pulse, value)) return;
                this.pulse = value;
                this.OnPropertyChanged("Pulse");
            }
        }
        public VitalSign O2
        {
            get => this.o2;
            set
            {
                if (Equals(this.o2, value)) return;
                this.o2 = value;
                this.OnPropertyChanged("O2");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static PatientVitals Copy(PatientVitals source)
        {
            // A null source gives null. Otherwise every VitalSign is cloned, so editing the copy
            // does not touch the source.
            if (source == null) return null;
            return new PatientVitals()
            {
                BloodPressureDiastolic = VitalSign.Copy(source.BloodPressureDiastolic),
                BloodPressureSystolic = VitalSign.Copy(source.BloodPressureSystolic),
                Temperature = VitalSign.Copy(source.Temperature),
                Respiration = VitalSign.Copy(source.Respiration),
                Pulse = VitalSign.Copy(source.Pulse),
                O2 = VitalSign.Copy(source.O2)
            };
        }

        /// <summary>
        /// Stores the caller's instance itself rather than a copy, so later changes the caller
        /// makes to it show through here.
        /// </summary>
        public void Update(VitalSign vitals)
        {
            // Null input is ignored. This includes the null that VitalsFactory returns for UNKNOWN
            // codes.
            if (vitals == null) return;

            // The switch runs inside the delegate given to UiExecutor.RunSync, so the setters and
            // their PropertyChanged events fire from there.
            Scaffolding.Executor.UiExecutor.RunSync(()=>{
                // A VitalsType not listed here matches no case and leaves every property
                // unchanged.
                switch (vitals.VitalsType)
                {
                    case VitalsType.DiastolicBloodPressure:
                        this.BloodPressureDiastolic = vitals;
                        break;
                    case VitalsType.O2:
                        this.O2 = vitals;
                        break;
                    case VitalsType.Pulse:
                        this.Pulse = vitals;
                        break;
                    case VitalsType.Respiration:
                        this.Respiration = vitals;
                        break;
                    case VitalsType.SystolicBloodPressure:
                        this.BloodPressureSystolic = vitals;
                        break;
                    case VitalsType.Temperature:
                        this.Temperature = vitals;
                        break;
                }
            });
        }

        #region Implementation

        // ReSharper disable once InconsistentNaming
        private VitalSign temperature;
        // ReSharper disable once InconsistentNaming
        private VitalSign bloodPressureSystolic;
        // ReSharper disable once InconsistentNaming
        private VitalSign bloodPressureDiastolic;
        // ReSharper disable once InconsistentNaming
        private VitalSign respiration;
        // ReSharper disable once InconsistentNaming
        private VitalSign pulse;
        // ReSharper disable once InconsistentNaming
        private VitalSign o2;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            // The handler is copied into a local before invoking, as in PlotScalar.
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
