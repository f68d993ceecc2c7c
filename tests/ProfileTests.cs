/*
 * Tests quaneNexProfile against an in-memory SensorStandIn. Each test loads bytes under an
 * (opcode, index) with Load, or fixes a status and reply with SetReply, then calls one profile
 * method and checks the decoded value and the ErrorsProf it returns. A command stores its data
 * under its key, so a set followed by a get reads back what was sent, and Stored shows the exact
 * bytes a command carried. xUnit builds a new instance for each test, so every test starts with an
 * empty sensor. A key that holds nothing answers 0x1A, which the profile reports as not supported.
 */
using System;
using System.Linq;
using AlsaRel;
using zaldaVia;
using Xunit;
using static AlsaRel.BaseDataTypes;
using static zaldaVia.NovaxTypes;

namespace Tests
{
  /// <summary>
  /// quaneNexProfile as a caller joins it, on the stand-in sensor from stubs/AlsaRel
  /// </summary>
  public class ProfileTests
  {
    /// <summary>
    /// Device status bytes for SetReply; Transfer passes a nonzero status on as that number, and
    /// the tests expect ErrorsProf to report 0x16, 0x17 and 0x80 as Psw, NoPreCal and WRN_ranCorr.
    /// </summary>
    const int DeviceStatusPsw = 0x16;
    const int DeviceStatusNoPreCal = 0x17;
    const int DeviceStatusWRN_ranCorr = 0x80;

    readonly SensorStandIn sensor = new SensorStandIn();
    readonly quaneNexProfile profile;

    public ProfileTests()
    {
      // The profile talks to this sensor, so Load, SetReply and Stored below act on exactly what
      // the profile reads and writes.
      profile = new quaneNexProfile { Sensor = sensor };
    }

    /// <summary>
    /// Builds the two little-endian bytes of a short, e.g. 29 gives {29, 0} and short.MaxValue
    /// gives {0xFF, 0x7F}.
    /// </summary>
    static byte[] Int16Bytes(short value)
    {
      return new Numeric<short> { Value = value }.ToByteBuff();
    }

    // identity

    [Theory]
    [InlineData("99808AD5-C51E-472A-B866-9BE8D7078346", quaneNexProfile.SensorKind.HT_Exx)]
    [InlineData("48A07838-7503-465E-88A4-177795F66DB2", quaneNexProfile.SensorKind.HT_Cxx)]
    [InlineData("B4277F70-33D7-4601-8F14-D23E88687EFC", quaneNexProfile.SensorKind.T_Nxx)]
    [InlineData("00000000-1111-2222-3333-444444444444", quaneNexProfile.SensorKind.Unknown)]
    public void CheckGUIDGivesTheSensorKind(string guid, quaneNexProfile.SensorKind expected)
    {
      // The GUID's 16 bytes go under opcode 1, index 0, where Wrp.GetDevGuid asks for exactly 16
      // bytes.
      sensor.Load(1, 0, new Guid(guid).ToByteArray());

      Assert.True(profile.CheckGUID(out quaneNexProfile.SensorKind kind).IsOk);
      Assert.Equal(expected, kind);
      // The bool overload is true for every kind but Unknown.
      Assert.True(profile.CheckGUID(out bool known).IsOk);
      Assert.Equal(expected != quaneNexProfile.SensorKind.Unknown, known);
    }

    [Fact]
    public void GetSensSnrReadsTheFixedLengthString()
    {
      sensor.Load(769, 1, new STRf(20) { Value = "SNR-4711" }.ToByteBuff());

      Assert.True(profile.GetSensSnr(out string snr).IsOk);
      Assert.Equal("SNR-4711", snr);
    }

    [Fact]
    public void GetSensSnrOnAShortReplyFailsWithAnEmptyString()
    {
      // A 12-byte field where the 20-byte one passes makes the call fail, and the out string must
      // then be empty rather than partly read.
      sensor.Load(769, 1, new STRf(12) { Value = "SNR-4711" }.ToByteBuff());

      Assert.False(profile.GetSensSnr(out string snr).IsOk);
      Assert.Equal("", snr);
    }

    [Fact]
    public void GetMarketingNameReadsUpToTheZeroByteAndAtMostTwentyCharacters()
    {
      // The zero at position 4 ends the name, so the 'x' after it is dropped.
      sensor.Load(1, 3, new byte[] { (byte)'H', (byte)'T', (byte)'-', (byte)'E', 0, (byte)'x' });
      Assert.True(profile.GetMarketingName(out string name).IsOk);
      Assert.Equal("HT-E", name);

      // 21 letters come back as 20, the most the name may hold.
      sensor.Load(1, 3, Enumerable.Repeat((byte)'M', 21).ToArray());
      Assert.True(profile.GetMarketingName(out name).IsOk);
      Assert.Equal(new string('M', 20), name);
    }

    [Fact]
    public void GetSensDateOfManufactureAndGetLastFactCalGiveTheDateHeld()
    {
      // year since 2000, month, day, hour, minute, two reserved bytes, second
      sensor.Load(769, 4, new byte[] { 26, 12, 14, 8, 30, 0, 0, 15 });
      // Bytes 5 and 6 are 0xFF here and must not change the result; GetDateTime skips them, so 25,
      // 3, 2, 17, 5 and 59 give 2025-03-02 17:05:59.
      sensor.Load(769, 5, new byte[] { 25, 3, 2, 17, 5, 0xFF, 0xFF, 59 });

      Assert.True(profile.GetSensDateOfManufacture(out T_DATIM made).IsOk);
      Assert.Equal(new DateTime(2026, 12, 14, 8, 30, 15), made.GetDateTime());
      Assert.True(profile.GetLastFactCal(out DateTime? lastCal).IsOk);
      Assert.Equal(new DateTime(2025, 3, 2, 17, 5, 59), lastCal);
    }

    // measured values

    [Fact]
    public void GetSensMeasValsFullDecodesValuesAndStatusFlags()
    {
      MvalBase calibrated = new MvalBase { Temperature = 21.5, Hum = 45.25 };
      MvalBase uncalibrated = new MvalBase { Temperature = -3.07, Hum = 46.1 };
      ushort flags = 0x0481; // bits 0, 7 and 10
      // Reply order: calibrated values, uncalibrated values, one Int16, then the ushort flags.
      sensor.Load(256, 2, calibrated.ToByteBuff().Concat(uncalibrated.ToByteBuff()).Concat(Int16Bytes(235))
        .Concat(new Numeric<ushort> { Value = flags }.ToByteBuff()).ToArray());

      Assert.True(profile.GetSensMeasValsFull(out MvalFull vals).IsOk);
      Assert.Equal(21.5, vals.CalibratedValues.Temperature);
      Assert.Equal(45.25, vals.CalibratedValues.Hum);
      Assert.Equal(-3.07, vals.UnCalibratedValues.Temperature);
      Assert.Equal(46.1, vals.UnCalibratedValues.Hum);
      // The Int16 235 must come back as 23.5.
      Assert.Equal(23.5, vals.DxxVal);
      Assert.Equal(flags, vals.StatFlags.Value);
      // 0x0481 sets bits 0, 7 and 10, matching B0, B7 and BA.
      Assert.True(vals.StatFlags.B0_overFlowTemp && vals.StatFlags.B7_errorHum && vals.StatFlags.BA_DummyVals);
      // Bits 1 and 8 are clear in 0x0481, so these must be false.
      Assert.False(vals.StatFlags.B1_underFlowTemp || vals.StatFlags.B8_noInit);
    }

    // dummy values

    [Fact]
    public void GetSetDummyValSetThenGetGivesTheValueBack()
    {
      double set = 23.45;
      // The set command stores its bytes under the dummy key, and the get request below reads that
      // same entry back.
      Assert.True(profile.GetSetDummyVal(true, false, ref set).IsOk);
      double got = 0;
      Assert.True(profile.GetSetDummyVal(false, false, ref got).IsOk);
      Assert.Equal(23.45, got);
    }

    [Fact]
    public void GetSetDummyValSendsHundredthsRoundedAndWithinInt16()
    {
      // 28.999999999999996 must be sent as 29, so the value is rounded, not cut to 28.
      double humidity = 0.29; // 0.29 * 100 is 28.999999999999996
      Assert.True(profile.GetSetDummyVal(true, true, ref humidity).IsOk);
      Assert.Equal(Int16Bytes(29), sensor.Stored(257, 2));

      // 400.0 is 40000 hundredths, above 32767, so the stored Int16 is short.MaxValue; the
      // caller's value stays 400.0 on a plain success.
      double temperature = 400.0;
      Assert.True(profile.GetSetDummyVal(true, false, ref temperature).IsOk);
      Assert.Equal(Int16Bytes(short.MaxValue), sensor.Stored(257, 1));
      Assert.Equal(400.0, temperature);
    }

    [Fact]
    public void GetSetDummyValOnWRN_ranCorrTakesTheCorrectedValue()
    {
      // The device answers WRN_ranCorr with -4000 hundredths, so the profile must overwrite the
      // caller's -99.0 with -40.0.
      sensor.SetReply(257, 1, DeviceStatusWRN_ranCorr, Int16Bytes(-4000));
      double value = -99.0;

      ErrorsProf ec = profile.GetSetDummyVal(true, false, ref value);

      Assert.True(ec.IsWRN_ranCorr);
      Assert.Equal(ErrorsProf.ErrProfile.WRN_ranCorr, ec.ErrorCode);
      Assert.Equal(-40.0, value);
    }

    [Fact]
    public void GetSetDummyValKeepsTheValueOnOtherErrors()
    {
      // a WRN_ranCorr reply too short to convert: the conversion error replaces the warning
      sensor.SetReply(257, 1, DeviceStatusWRN_ranCorr, new byte[] { 1 });
      double value = 12.5;
      ErrorsProf ec = profile.GetSetDummyVal(true, false, ref value);
      Assert.False(ec.IsOk || ec.IsWRN_ranCorr);
      Assert.Equal(12.5, value);

      // Temperature sits at index 1 and humidity at index 2; a Psw status there must fail both set
      // and get and leave the value untouched.
      sensor.SetReply(257, 2, DeviceStatusPsw, Int16Bytes(1));
      Assert.True(profile.GetSetDummyVal(true, true, ref value).IsPswError);
      Assert.True(profile.GetSetDummyVal(false, true, ref value).IsPswError);
      Assert.Equal(12.5, value);
    }

    [Fact]
    public void GetSetDummyKindSetThenGet()
    {
      TDummyKind.T_DummyKind kind = TDummyKind.T_DummyKind.nSens_T_Nxx;
      Assert.True(profile.GetSetDummyKind(true, ref kind).IsOk);

      // Starting from a different kind proves that the get really wrote the value.
      TDummyKind.T_DummyKind got = TDummyKind.T_DummyKind.nSens_HT_Exx;
      Assert.True(profile.GetSetDummyKind(false, ref got).IsOk);
      Assert.Equal(TDummyKind.T_DummyKind.nSens_T_Nxx, got);
    }

    // calibration

    [Fact]
    public void DoPreCalReturnsThePreCalInfoTheSensorReplies()
    {
      byte[] reply = new PreCalInfo { LockInRefEntries = 3, UnUsedCalPointEntries = 7, RefDistWarningsOs = 2, RecRefEntry = 4, RecCalSelect = 1 }.ToByteBuff();
      reply[reply.Length - 4] = 0x09; // CalFlags bits 0 and 3
      // SetReply answers in place of storing, so the PreCalPar the command sends is not echoed
      // back as the reply.
      sensor.SetReply(513, 0, 0, reply);

      Assert.True(profile.DoPreCal(false, new PreCalPar { URefDistWarnLevel = 1.5 }, out PreCalInfo info).IsOk);
      Assert.Equal(3, info.LockInRefEntries);
      Assert.Equal(7, info.UnUsedCalPointEntries);
      Assert.Equal(2, info.RefDistWarningsOs);
      Assert.Equal(4, info.RecRefEntry);
      Assert.Equal(1, info.RecCalSelect);
      Assert.True(info.CalFlags.B0_PasswordIsSet && info.CalFlags.B3_DewProtectionActivated);
    }

    [Fact]
    public void DoStoreCalReturnsStoreCalInfoWithItsFlags()
    {
      StoreCalInfo held = new StoreCalInfo();
      held.SpaceErrors.Value = 1;
      held.FoldErrors.Value = 2;
      // 0x05 sets bits 0 and 2.
      held.Flags.Value.Value = 0x05; // CalSuccess and SpaceErrors
      sensor.SetReply(593, 1, 0, held.ToByteBuff());

      Assert.True(profile.DoStoreCal(true, new CalPar(), out StoreCalInfo sci).IsOk);
      Assert.Equal(1, sci.SpaceErrors.Value);
      Assert.Equal(2, sci.FoldErrors.Value);
      Assert.True(sci.Flags.b0_CalSuccess && sci.Flags.b2_SpaceErrors);
      Assert.False(sci.Flags.b1_PasswordError || sci.Flags.b5_RefLockInError);
    }

    [Fact]
    public void DoStoreCalWithoutPreCalGivesNoPreCal()
    {
      // A null reply becomes an empty one, so only the status decides the result.
      sensor.SetReply(513, 1, DeviceStatusNoPreCal, null);

      Assert.Equal(ErrorsProf.ErrProfile.NoPreCal, profile.DoStoreCal(false, new CalPar(), out StoreCalInfo sci).ErrorCode);
    }

    [Fact]
    public void DoClrCalSendsTheCalParBytes()
    {
      CalPar calPar = new CalPar { SollVal = 75.0 };
      calPar.ClrCalPointEntries.Value = 0x0003;
      calPar.Calinstr.Value = "Ref 1";
      calPar.Password.Value = "1234";

      Assert.True(profile.DoClrCal(false, calPar).IsOk);
      // With no reply set, the command stores its data unchanged, so the held bytes are exactly
      // the 66 bytes of CalPar.ToByteBuff.
      Assert.Equal(66, sensor.Stored(513, 2).Length);
      Assert.Equal(calPar.ToByteBuff(), sensor.Stored(513, 2));
    }

    [Theory]
    [InlineData(RefEntryIndex.SpezRefEntryIndex.SRE_manCal, true)]
    [InlineData((RefEntryIndex.SpezRefEntryIndex)4, true)]
    [InlineData(RefEntryIndex.SpezRefEntryIndex.SRE_noCal, false)]
    [InlineData(RefEntryIndex.SpezRefEntryIndex.SRE_autoGen, false)]
    public void GetCalPointEntryInfDecodesTheEntry(RefEntryIndex.SpezRefEntryIndex index, bool calibrated)
    {
      // The test expects Ref25Val to come from the constructor's 75.0 and CorrValue to be 75.3
      // minus 74.1, i.e. 1.2 to six places.
      CalPointEntryInf held = new CalPointEntryInf(75.0) { Calsoll = 75.3, Calval = 74.1, Caltemp = 25.0 };
      held.RefEntryIndex.Value = index;
      held.Calvisum.Value = "AB";
      held.Calinstr.Value = "Ref 1";
      sensor.Load(512, 3, held.ToByteBuff());

      Assert.True(profile.GetCalPointEntryInf(false, 3, out CalPointEntryInf info).IsOk);
      // Per the data, SRE_manCal and the raw value 4 count as calibrated, SRE_noCal and
      // SRE_autoGen do not.
      Assert.Equal(calibrated, info.IsCalibrated);
      Assert.Equal(75.0, info.Ref25Val);
      Assert.Equal(1.2, info.CorrValue, 6);
      Assert.Equal(25.0, info.Caltemp);
      Assert.Equal("AB", info.Calvisum.Value);
      Assert.Equal("Ref 1", info.Calinstr.Value);
    }

    [Theory]
    [InlineData(4, true)]
    [InlineData(0, false)]
    public void GetFactCalAndGetIsFactoryCalExistingReadTheCalstruct(int calibratedEntries, bool existing)
    {
      T_Calstruct held = new T_Calstruct
      {
        Calval = Enumerable.Range(-7, 15).ToArray(),
        CalSoll = Enumerable.Range(100, 15).ToArray(),
        IndexCalPointEntry = Enumerable.Range(0, 15).Select(i => (byte)(2 * i)).ToArray(),
        CalibratedCalPointEntries = calibratedEntries
      };
      held.RefEntryIndex = Enumerable.Repeat(RefEntryIndex.SpezRefEntryIndex.SRE_noCal, 15).ToArray();
      // The record is 91 bytes and is loaded under opcode 769, index 14.
      Assert.Equal(91, held.ToByteBuff().Length);
      sensor.Load(769, 14, held.ToByteBuff());

      Assert.True(profile.GetFactCal(out T_Calstruct factCal).IsOk);
      Assert.Equal(held.Calval, factCal.Calval);
      Assert.Equal(held.CalSoll, factCal.CalSoll);
      Assert.Equal(held.IndexCalPointEntry, factCal.IndexCalPointEntry);
      Assert.Equal(held.RefEntryIndex, factCal.RefEntryIndex);
      Assert.Equal(calibratedEntries, factCal.CalibratedCalPointEntries);
      Assert.True(profile.GetIsFactoryCalExisting(out bool present).IsOk);
      // The data expect the factory calibration to count as present with 4 calibrated entries and
      // absent with 0.
      Assert.Equal(existing, present);
    }

    [Fact]
    public void GetCalRefCompHumAllSplitsTheReplyIntoRecords()
    {
      tCalRefDataArray held = new tCalRefDataArray(3);
      for (int i = 0; i < 3; i++)
      {
        held.Value[i].RefHum = 11.3 + i;
        held.Value[i].Calrefnr.Value = (byte)(i + 1);
      }
      // 0x04 is bit 2, set on the middle record only.
      held.Value[1].Flags.Value.Value = 0x04;
      sensor.Load(1281, 255, held.ToByteBuff());

      Assert.True(profile.GetCalRefCompHumAll(25.0, out tCalRefDataArray array).IsOk);
      Assert.Equal(3, array.Value.Length);
      Assert.Equal(new[] { 11.3, 12.3, 13.3 }, array.Value.Select(d => d.RefHum));
      Assert.Equal(new byte[] { 1, 2, 3 }, array.Value.Select(d => d.Calrefnr.Value));
      Assert.True(array.Value[1].Flags.b2_twarningMaxWarning);
      Assert.False(array.Value[1].Flags.b1_twarningMinWarning || array.Value[0].Flags.b2_twarningMaxWarning);
    }

    [Fact]
    public void GetCalRefCompHumAllRefusesAPartialRecord()
    {
      // Two records plus one stray byte is not a whole number of records, so the call must fail
      // and hand back an empty array.
      sensor.Load(1281, 255, new tCalRefDataArray(2).ToByteBuff().Concat(new byte[] { 9 }).ToArray());

      ErrorsProf ec = profile.GetCalRefCompHumAll(25.0, out tCalRefDataArray array);

      Assert.Equal(ErrorsNovax.ErrProt.RetBufLenOL_GetRefCompHumAll, ec.ErrorCode);
      Assert.Empty(array.Value);
    }

    // passwords

    [Fact]
    public void DoChangePswSendsNewAndOldPasswordInTheirFields()
    {
      Assert.True(profile.DoChangePsw(new tPswChng { NewPsw = "4711", OldPsw = "0815" }).IsOk);

      // Two 13-byte zero-padded fields, the new password first.
      byte[] expected = new STRf(13) { Value = "4711" }.ToByteBuff().Concat(new STRf(13) { Value = "0815" }.ToByteBuff()).ToArray();
      Assert.Equal(expected, sensor.Stored(514, 4));
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(0xFF, true)]
    [InlineData(0, false)]
    public void IsPasswordSetForAnyByteButZero(byte held, bool expected)
    {
      // IsPasswordSet reads the same key that DoChangePsw writes to; any nonzero byte counts as
      // set.
      sensor.Load(514, 4, new[] { held });

      Assert.True(profile.IsPasswordSet(out bool pswIsSet).IsOk);
      Assert.Equal(expected, pswIsSet);
    }

    [Fact]
    public void AWrongPasswordGivesIsPswError()
    {
      sensor.SetReply(257, 3, DeviceStatusPsw, null);

      ErrorsProf ec = profile.SetDumValTempPsw("secret");

      Assert.True(ec.IsPswError);
      Assert.Equal(ErrorsProf.ErrProfile.Psw, ec.ErrorCode);
    }

    [Theory]
    [InlineData("abC12", true)]
    [InlineData("", true)]
    [InlineData("ab#1", false)]
    [InlineData("ab 1", false)]
    public void CheckPswCharsAllowsLettersAndDigitsOnly(string psw, bool ok)
    {
      // Only letters and digits pass, and the empty string passes because it has no other
      // character.
      Assert.Equal(ok, quaneNexProfile.CheckPswChars(psw));
    }

    [Theory]
    [InlineData("1234", true)]
    [InlineData("0001", true)]
    [InlineData("0000", false)]
    [InlineData("12a4", false)]
    [InlineData("123", false)]
    [InlineData("12345", false)]
    public void CheckPswCompatibilityNumOnlyAllows0001To9999(string psw, bool ok)
    {
      // Exactly four digits pass, and 0000 fails.
      Assert.Equal(ok, quaneNexProfile.CheckPswCompatibilityNumOnly(psw));
    }

    // device state

    [Fact]
    public void SetToInitStateThenGetInitState()
    {
      // A held 1 reads as not in the initial state.
      sensor.Load(4, 0, new byte[] { 1 });
      Assert.True(profile.GetInitState(out bool isInit).IsOk);
      Assert.False(isInit);

      // The command overwrites the byte at (4, 0) with what it sends, so the next read reports
      // true.
      Assert.True(profile.SetToInitState().IsOk);
      Assert.True(profile.GetInitState(out isInit).IsOk);
      Assert.True(isInit);
    }

    [Theory]
    [InlineData(0xFFFF, null)]
    [InlineData(1500, 1500)]
    public void GetHeatVoltageOverrideIsNullWhenNotSet(int held, int? expected)
    {
      // 0xFFFF stands for no override and must come back as null; any other value comes back
      // unchanged.
      sensor.Load(1024, 0, new Numeric<ushort> { Value = (ushort)held }.ToByteBuff());

      Assert.True(profile.GetHeatVoltageOverride(out int? val).IsOk);
      Assert.Equal(expected, val);
    }

    [Fact]
    public void WhatTheSensorDoesNotHoldIsNotSupported()
    {
      // Nothing is loaded, so the sensor answers 0x1A; the out values must then be "" and 0.
      Assert.True(profile.GetSensVisum(out string visum).IsNotSupported);
      Assert.Equal("", visum);
      Assert.True(profile.GetSensHeatVoltage(out int voltage).IsNotSupported);
      Assert.Equal(0, voltage);
    }

    // ErrorsProf

    [Fact]
    public void ErrorsProfMapsProfileCodesAndKeepsOthers()
    {
      // Per these checks, status 16 maps to Senserr, while ReplyLength and 0x42 are kept as
      // ErrProt codes.
      Assert.Equal(ErrorsProf.ErrProfile.Senserr, new ErrorsProf(new ErrorsNovax((ErrorsNovax.ErrProt)16)).ErrorCode);
      Assert.Equal(ErrorsProf.ErrProfile.OK, new ErrorsProf().ErrorCode);
      Assert.Equal(ErrorsNovax.ErrProt.ReplyLength, new ErrorsProf(new ErrorsNovax(ErrorsNovax.ErrProt.ReplyLength)).ErrorCode);
      Assert.Equal((ErrorsNovax.ErrProt)0x42, new ErrorsProf((ErrorsNovax.ErrProt)0x42).ErrorCode);
    }
  }
}
