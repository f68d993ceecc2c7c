using System;
using AlsaRel;
using zaldaVia;

namespace ReadSensor
{
  /// <summary>
  /// Reads a sensor through quaneNexProfile as a caller of zaldaVia does; the sensor is the
  /// in-memory stand-in from stubs/AlsaRel, loaded with what a sensor of the kind HT_Exx holds.
  /// </summary>
  static class Program
  {
    static void Main()
    {
      SensorStandIn sensor = new SensorStandIn();
      sensor.Load( 1, 0, new Guid( "99808AD5-C51E-472A-B866-9BE8D7078346" ).ToByteArray() ); // device GUID of HT_Exx
      sensor.Load( 769, 1, new NovaxTypes.STRf( 20 ) { Value = "SNR-2026-0042" }.ToByteBuff() ); // serial number
      NovaxTypes.MvalFull held = new NovaxTypes.MvalFull();
      held.CalibratedValues.Temperature = 21.5;
      held.CalibratedValues.Hum = 45.25;
      held.UnCalibratedValues.Temperature = 21.38;
      held.UnCalibratedValues.Hum = 46.1;
      sensor.Load( 256, 2, held.ToByteBuff() ); // measured values

      quaneNexProfile profile = new quaneNexProfile { Sensor = sensor };

      quaneNexProfile.SensorKind kind;
      Print( "sensor kind", profile.CheckGUID( out kind ), kind );
      string snr;
      Print( "serial number", profile.GetSensSnr( out snr ), snr );
      NovaxTypes.MvalFull vals;
      ErrorsProf ec = profile.GetSensMeasValsFull( out vals );
      Print( "temperature", ec, $"{vals.CalibratedValues.Temperature} °C calibrated, {vals.UnCalibratedValues.Temperature} °C uncalibrated" );
      Print( "humidity", ec, $"{vals.CalibratedValues.Hum} % calibrated, {vals.UnCalibratedValues.Hum} % uncalibrated" );

      double dummyTemperature = 23.45;
      Print( "set dummy temperature", profile.GetSetDummyVal( true, false, ref dummyTemperature ), $"{dummyTemperature} °C" );
      double readBack = 0;
      Print( "get dummy temperature", profile.GetSetDummyVal( false, false, ref readBack ), $"{readBack} °C" );
    }

    static void Print( string what, ErrorsProf ec, object result )
    {
      Console.WriteLine( $"{what,-22} {result,-44} {ec.ErrorCode}" );
    }
  }
}
