/*
 * Builds a VitalSign from a device PlotScalar by choosing a VitalsType from the scalar's code. The
 * result is passed to PatientVitals.Update, which ignores null.
 */
using System;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Plotting;

namespace Lorviren.Cloud.Vitals
{
    public static class VitalsFactory
    {
        public static VitalSign GetVitalsFromInstrumentScalar(PlotScalar scalar)
        {
            var vital = new VitalSign();

            // A point with no value becomes NaN. A null Point throws here.
            vital.Value = scalar.Point.Value.HasValue ? scalar.Point.Value.Value : double.NaN;
            // Stamped with the time of conversion; the point's own Time is not used.
            vital.UTCTimestamp = DateTime.UtcNow;
            vital.PlotScalarCode = scalar.Code;

            // Example: NONIN_ONYX_II_E_SPO2_D with value 97 gives a sign with Value 97 and
            // VitalsType O2. A code with no case keeps VitalsType at its default.
            switch (scalar.Code)
            {
                // UNKNOWN returns null only after the value has been read, so an UNKNOWN scalar
                // with a null Point still throws.
                case PlotScalarCode.UNKNOWN:
                    return null;
                case PlotScalarCode.TEST_PULSE:
                    vital.VitalsType = VitalsType.Pulse;
                    break;
                case PlotScalarCode.TEST_TEMPERATURE:
                    vital.VitalsType = VitalsType.Temperature;
                    break;
                case PlotScalarCode.TEST_BP_DIA:
                    vital.VitalsType = VitalsType.DiastolicBloodPressure;
                    break;
                case PlotScalarCode.TEST_BP_SYS:
                    vital.VitalsType = VitalsType.SystolicBloodPressure;
                    break;
                case PlotScalarCode.TEST_RESP:
                    vital.VitalsType = VitalsType.Respiration;
                    break;
                case PlotScalarCode.TEST_O2:
                    vital.VitalsType = VitalsType.O2;
                    break;
                case PlotScalarCode.NONIN_ONYX_II_PR_D:
                    vital.VitalsType = VitalsType.Pulse;
                    break;
                case PlotScalarCode.NONIN_ONYX_II_E_PR_D:
                    vital.VitalsType = VitalsType.Pulse;
                    break;
                case PlotScalarCode.NONIN_ONYX_II_SPO2_D:
                    vital.VitalsType = VitalsType.O2;
                    break;
                case PlotScalarCode.NONIN_ONYX_II_E_SPO2_D:
                    vital.VitalsType = VitalsType.O2;
                    break;

            }

            return vital;
        }
    }
}
