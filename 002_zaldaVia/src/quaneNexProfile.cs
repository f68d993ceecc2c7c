using System;
using System.Linq;
using AlsaRel;


using Utils;  
using static AlsaRel.BaseDataTypes;
using static zaldaVia.NovaxTypes;

namespace zaldaVia {
  /// <summary>
  /// communication profile for humidity and temperature sensors
  /// </summary>
  public class quaneNexProfile : Wrp {

    /// <summary>
    /// represents all known sensors with different sets of guids
    /// </summary>
    public enum SensorKind {

      /// <summary>Kind of sensor (HT,...) could not be determined</summary>
      Unknown,
      /// <summary>quaneNex HT_Exx</summary>
      HT_Exx,
      /// <summary>SENSOR / PROBE HT:C...</summary>
      HT_Cxx,
      /// <summary>temperature Sensor T:N...</summary>
      T_Nxx
    }

    protected readonly System.Guid DEVICEGUID_HT_Exx = new System.Guid("99808AD5-C51E-472A-B866-9BE8D7078346");
    protected readonly System.Guid DEVICEGUID_HT_Cxx = new System.Guid("48A07838-7503-465E-88A4-177795F66DB2");
    protected readonly System.Guid DEVICEGUID_T_Nxx = new System.Guid("B4277F70-33D7-4601-8F14-D23E88687EFC");

    static public TimingT GetDefaultTiming() {
      return new TimingT(5, 5, 5);
    }

    /// <summary>
    /// calls the constructor of base class and additionally sets:
    /// Baudrate, TwoStopBit can be changed after object creation !
    /// </summary>
    public quaneNexProfile()
      : base() {
        BaudRate = BaudrateDef;
        TwoStopBit = TwoStopBitDef;
        NovaxB = true;
      }

    #region Properties

    /// <summary>maximum value + 1/// </summary>
    public const int MaxHumRefEntriesCnt = 15;
    /// <summary>maximum value + 1/// </summary>
    public const int MaxHumCalPointsEntriesCnt = 13;
    /// <summary>maximum value + 1/// </summary>
    public const int MaxTempCalPointsEntriesCnt = 2;

    /// <summary>do not change !!</summary>
    public const double SaltNomTemp = 25.0;

    /// <summary>in milliseconds</summary>
    public const int PowerOffTimeForReset = 1000;
    /// <summary>max device address (link address of the device)</summary>
    public const int DeviceAddressMax = 127;
    /// <summary>standard baudrate</summary>
    public const int BaudrateDef = 38400;
    /// <summary>time until device is ready for communication after reset / power-up w/o bootloader</summary>
    public const int StartUpTimeWoBl = 1000;
    /// <summary>standard</summary>
    public const bool TwoStopBitDef = true;

    #endregion


    #region Basic methods

    #region 10.2.18
    /// <summary>
    /// The out value is first set to the converter's zero value, so callers get zero whenever the
    /// request or the conversion fails.
    /// </summary>
    private ErrorsProf GetNumeric<outType>(int opcode, int index, out outType val) {
      ErrorsProf ec;
      Numeric<outType> numericConverter = new Numeric<outType>();
      val = numericConverter.Get0Val();
      byte[] buffReturn;
      // The request result is wrapped first so a transport error is returned as is; the conversion
      // result replaces it only after a successful request.
      ec = new ErrorsProf(SendRequest(opcode, index, null, out buffReturn, numericConverter.ByteBuffSize));
      if (ec.IsOk) {
        ec = new ErrorsProf(numericConverter.FromByteBuff(buffReturn, 0) as ErrorsNovax);
        val = numericConverter.Value;
      }
      return ec;
    }

    /// <summary>performs GetCommand and converts data to numeric type</summary>
    private ErrorsProf GetINovaxConverter(int opcode, int index, INovaxConverter val) {
      ErrorsProf ec;
      byte[] returnDataBuff = new byte[val.ByteBuffSize];
      ec = new ErrorsProf(SendRequest(opcode, index, null, out returnDataBuff, val.ByteBuffSize));
      if (ec.IsOk) {
        ec = new ErrorsProf((ErrorsNovax)val.FromByteBuff(returnDataBuff, 0));
      }
      return ec;
    }

    /// <summary>performs SetCommand and converts data to NovaxConv type<br />
    /// if SENDCommand did return an error, any possible return data will be ignored</summary>
    private ErrorsProf SetINovaxConverter(int opcode, int index, INovaxConverter val) {
      return SetINovaxConverter(opcode, index, val, new int[0]);
    }

    /// <summary>performs SetCommand and converts data to NovaxConv type
    /// if any of the device errors given in parameters, and only in this cse, the given data will be converted and returned in <paramref name="val"/></summary>
    /// <param name="readReturnDataEc">each execution that results one of the errors given here will result in conversion of return data, and ignore any possible errors</param>
    private ErrorsProf SetINovaxConverter(int opcode, int index, INovaxConverter val, int[] readReturnDataEc)
    {
      ErrorsProf ec;
      byte[] returnDataBuff;
      // Reply data is requested only when some error codes are listed to trigger its reading;
      // otherwise the expected reply length is zero.
      ec = new ErrorsProf(SendCommand(opcode, index, val.ToByteBuff(), out returnDataBuff, readReturnDataEc.Length != 0 ? val.ByteBuffSize : 0));
      // Return data is converted only when the device reported one of the listed codes, so an OK
      // reply with an empty list is never parsed.
      if (readReturnDataEc.Contains(ec.ErrorCodeAsInt)) {
        ErrorsProf ecTmp = new ErrorsProf((ErrorsNovax)val.FromByteBuff(returnDataBuff, 0));
        // A conversion error replaces the device code only when the conversion fails; otherwise
        // the listed code, such as WRN_ranCorr, stays in the result.
        if (!ecTmp.IsOk) { // this will result in an error only, if device rets more data than expected
          ec = ecTmp;
        }
      }
      return ec;
    }



    /// <summary>
    /// get string with fixed length 
    /// </summary>
    private ErrorsProf GetStrF(int opcode, int index, out string str, int length) {
      ErrorsProf ec;
      STRf stringConverter = new STRf(length);
      byte[] buffReturn;
      ec = new ErrorsProf(SendRequest(opcode, index, null, out buffReturn, length));
      if (ec.IsOk) {
        ec = new ErrorsProf(stringConverter.FromByteBuff(buffReturn, 0) as ErrorsNovax);
      }
      if (ec.IsOk) {
        str = stringConverter.Value;
      } else {
        // On any failure the string is empty, never null.
        str = "";
      }
      return ec;
    }

    /// <summary>
    /// get string with maximum length
    /// </summary>
    private ErrorsProf GetStr(int opcode, int index, out string str, int maxLenght) {
      str = string.Empty;
      byte[] buffReturn = new byte[0];
      var ec = 
        new ErrorsProf(SendRequest(opcode, index, null, out buffReturn, -1 * (maxLenght + 1)));
      if (ec.IsOk) {
        str = Conv.StringASCIIFromByteArr(buffReturn, maxLenght);
      }
      return ec;
    }

    #endregion // 10.2.18

    public ErrorsProf GetSensRefEntriesCount(out int value) {
      byte valRet;
      ErrorsProf ec = GetNumeric(769, 7, out valRet);
      value = valRet;
      return ec;
    }

    public ErrorsProf GetDeviceAddress(out DeviceAddress address) {
      byte valRet;
      ErrorsProf ec = GetNumeric(0xF2, 0, out valRet);
      // The byte read from the device is cast without a range check; addresses above
      // DeviceAddressMax (127) are passed through as they are.
      address = (DeviceAddress)valRet;
      return ec;
    }


    /// <summary>
    /// get voltage of internal kalibrated voltage source
    /// </summary>
    /// <param name="value">in mV</param>
    public ErrorsProf GetSensHeatVoltage(out int value) {
      Int16 valRet;
      ErrorsProf ec = GetNumeric(769, 8, out valRet);
      value = valRet;
      return ec;
    }

    /// <summary>
    /// get maximum heat voltage which may set manually
    /// </summary>
    /// <param name="value">in mV</param>
    public ErrorsProf GetSensMaxHeatVoltageMan(out int value)
    {
      Int16 val;
      ErrorsProf ec = GetNumeric(769, 9, out val);
      value = val;
      return ec;
    }


    /// <summary>
    /// get maximum heat voltage for protection
    /// </summary>
    /// <param name="value">in mV</param>
    public ErrorsProf GetSensMaxHeatVoltageProt(out int value)
    {
      Int16 valRet;
      ErrorsProf ec = GetNumeric(769, 10, out valRet);
      value = valRet;
      return ec;
    }

    public ErrorsProf GetSensGainDewProtect(out double value)
    {
      ushort valRet;
      ErrorsProf ec = GetNumeric(769, 11, out valRet);
      // Scaled by 1/10000: a raw value of 12500 gives 1.25.
      value = valRet / 10000.0;
      return ec;
    }

    public ErrorsProf GetSetDummyKind(bool set, ref TDummyKind.T_DummyKind dummyKind) {
      ErrorsProf ec;
      TDummyKind valRet = new TDummyKind();
      if (set) {
        valRet.DummyKind = dummyKind;
        ec = SetINovaxConverter(257, 0, valRet);
      } else {
        ec = GetINovaxConverter(257, 0, valRet);
        dummyKind = valRet.DummyKind;
      }
      return ec;
    }

    /// <summary>
    /// sets Password (for correction of dummy temperature and dummy humidity)
    /// password is to be chosen by user later in Kommunikationssoftware
    /// </summary>
    public ErrorsProf SetDumValTempPsw(string psw)  {
      STRf np = new STRf(20);
      np.Value = psw;
      np.ExceptionIfTooLong = false;
      // ExceptionIfTooLong is false, so a password longer than 20 characters is passed to the
      // converter without raising an exception.
      return SetINovaxConverter(257, 3, np);
    }


    /// <summary>
    /// get set sensor dummy value (temperature/humidity)
    /// </summary>
    /// <param name="humidity">true to get/set humidity dummy value, false temperature</param>
    public ErrorsProf GetSetDummyVal(bool set, bool humidity, ref double value) {
      ErrorsProf ec;
      bool retOk = false;
      Numeric<short> valRet = new Numeric<short>();

      if (set) {
        // Sent in hundredths: 23.45 becomes 2345; the short range limits values to about ±327.67.
        valRet.Value = Conv.DoubleToInt16(value * 100.0);
        // WRN_ranCorr is listed so that the value the device actually stored is read back from the
        // reply and not dropped.
        ec = SetINovaxConverter(257, humidity ? 2 : 1, valRet, new int[] { (int)ErrorsProf.ErrProfile.WRN_ranCorr });
        // When set, value is updated only on WRN_ranCorr, which reports the corrected stored
        // value; on a plain OK the caller's value is kept.
        if (ec.ErrorCodeAsInt == (int)ErrorsProf.ErrProfile.WRN_ranCorr) {
          retOk = true;
        }
      }else{  // GET
        ec = GetINovaxConverter(257, humidity ? 2 : 1, valRet);
        if (ec.IsOk) {
          retOk = true;
        }
      }

      if (retOk) {
        // Converts back from hundredths: 2345 gives 23.45.
        value = valRet.Value / 100.0;
      }
      return ec;
    }

    /// <summary>
    /// voltage at which dew protect starts
    /// </summary>
    /// <param name="value">[mV]</param>
    public ErrorsProf GetSensStartDewProtect(out double value)
    {
      ushort valTmp;
      ErrorsProf ec = GetNumeric(769, 12, out valTmp);
      // Scaled by 1/100: 1500 gives 15.00 mV.
      value = valTmp / 100.0;
      return ec;
    }

    /// <summary>
    /// date of manufacture
    /// </summary>
    public ErrorsProf GetSensDateOfManufacture(out T_DATIM x) {
      x = new T_DATIM();
      ErrorsProf ec;
      byte[] returnBuff;
      ec = new ErrorsProf(SendRequest(769, 4, null, out returnBuff, x.ByteBuffSize));
      if (ec.IsOk) {
        ec = new ErrorsProf(x.FromByteBuff(returnBuff, 0) as ErrorsNovax);
      }
      return ec;
    }

    /// <summary>
    /// date of the last done test
    /// </summary>
    public ErrorsProf GetSensDateOfLastTest(out T_DATIM x) {
      x = new T_DATIM();
      ErrorsProf ec;
      byte[] returnBuff;
      ec = new ErrorsProf(SendRequest(769, 5, null, out returnBuff, x.ByteBuffSize));
      if (ec.IsOk) {
        ec = new ErrorsProf(x.FromByteBuff(returnBuff, 0) as ErrorsNovax);
      }
      return ec;
    }

    /// <summary>
    /// DocNr as known from HUMIcalC
    /// </summary>
    public ErrorsProf GetSensCharactDocNr(out string str) {
      return GetStrF(769, 0, out str, 20);
    }

    /// <summary>
    /// serial number as known from old versions of HUMIcalC
    /// </summary>
    public ErrorsProf GetSensSnr(out string str) {
      return GetStrF(769, 1, out str, 20);
    }

    /// <summary>
    /// gets true if a factory calibration data must exist in the device
    /// </summary>
    public ErrorsProf GetIsFactoryCalExisting(out bool present) {
      present = false;
      ErrorsProf ec;
      byte[] retBuff;
      // Reads the whole 91-byte calibration structure; only its last byte is used as the existence
      // flag.
      ec = new ErrorsProf(SendRequest(769, 14, null, out retBuff, 91));
      if (ec.IsOk) {
        present = retBuff.Last() != 0;
      }
      return ec;
    }

    /// <summary>
    /// Sensor type as known from old versions of HUMIcalC
    /// </summary>
    public ErrorsProf GetSensType(out string str) {
      return GetStrF(769, 2, out str, 20);
    }

    /// <summary>
    /// name of the device as shown on sticker (MASt from novax)
    /// </summary>
    public ErrorsProf GetMarketingName(out string str) {
      return GetStr(1, 3, out str, 20);
    }

    /// <summary>
    /// index of the device table you "selected" earlier in profile
    /// </summary>
    public ErrorsProf GetRegTabIndex(out int val) {
      ushort valRet;
      ErrorsProf ec = GetNumeric(768, 0, out valRet);
      val = valRet;
      return ec;
    }

    /// <summary>
    /// capability of the device e.g. 0x0748 can be stored
    /// (see enum TCap)
    /// </summary>
    public ErrorsProf GetRegTabCapability(out int val) {
      ushort valRet;
      ErrorsProf ec = GetNumeric(768, 1, out valRet);
      val = valRet;
      return ec;
    }

    /// <summary>
    /// get the capability of the whole table
    /// (see enum TCap)
    /// </summary>
    public ErrorsProf GetTabReqCapLev(out int val) {
      ushort valRet;
      ErrorsProf ec = GetNumeric(768, 2, out valRet);
      val = valRet;
      return ec;
    }

    /// <summary>
    /// returns null if it has not been set
    /// </summary>    
    public ErrorsProf GetHeatVoltageOverride(out int? val) {
      val = null;
      ushort valRet;
      ErrorsProf ec = GetNumeric(1024, 0, out valRet);
      // 0xFFFF marks an override that has not been set, so it maps to null and not to 65535 mV.
      if (ec.IsOk && valRet != 0xFFFF) {
        val = valRet;
      }
      return ec;
    } 

    /// <summary>
    /// 20 character string 
    /// </summary>
    public ErrorsProf GetSensVisum(out string str) {
      return GetStrF(769, 3, out str, 20);
    }

    /// <summary>
    /// short name of device
    /// </summary>
    public ErrorsProf GetSensTemplate(out string str) {
      return GetStrF(769, 13, out str, 20);
    }


    /// <summary>
    /// get size of fields in storage section Hum.data == sizeof(T_CompHumStruct)*(max spez. index +1)
    /// </summary>
    public ErrorsProf GetSensSizeOfFactDb(out int size) {
      ushort valRet;
      ErrorsProf ec = GetNumeric(769, 241, out valRet);
      size = valRet;
      return ec;
    }

    /// <summary>
    /// gets data of the factory database directly
    /// </summary>
    /// <param name="mastr">bit mask for nth. data to get</param>
    public ErrorsProf GetSensFactDbDirect(MAStr mastr, out byte[] data) {
      // The negative length allows a reply of variable length; DeviceAddressMax is reused here as
      // the limit, 127 bytes.
      return new ErrorsProf(SendRequest(769, 240, mastr.ToByteBuff(), out data, -DeviceAddressMax));
    }


    /// <summary>
    /// returns factory calibration (based on HUMIcalC calibration)
    /// </summary>
    public ErrorsProf GetFactCal(out T_Calstruct factCal) {
      factCal = new T_Calstruct();
      ErrorsProf ec;
      byte[] retBuffCalStruct;
      ec = new ErrorsProf( SendRequest(769, 14, null, out retBuffCalStruct, 91)); // 91: CAL_Struct 
      if (ec.IsOk) {
        ec = (ErrorsProf)factCal.FromByteBuff(retBuffCalStruct, 0);
      }
      return ec;
    }

    /// <summary>
    /// returns the last calibration date
    /// </summary>    
    public ErrorsProf GetLastFactCal(out DateTime? lastFactCal) {
      T_DATIM dt = new T_DATIM();
      lastFactCal = null;
      ErrorsProf ec;
      byte[] retBuff;
      // Requests 8 bytes while T_DATIM decodes the date; the inline note marks bytes 5 and 6 as
      // reserved.
      ec = new ErrorsProf(SendRequest(769, 5, null, out retBuff, 8)); // 8 --> byte 5 und 6 sind reserved
      if (ec.IsOk) {
        ec = new ErrorsProf((ErrorsNovax)dt.FromByteBuff(retBuff, 0));
      }
      if (ec.IsOk) {
        lastFactCal = dt.GetDateTime();
      }
      return ec;
    }


    /// <summary>
    /// returns MvalFull with measured values returned from device
    /// </summary>
    public ErrorsProf GetSensMeasValsFull(out MvalFull vals) {
      vals = new MvalFull();
      byte[] retBuff;
      ErrorsProf ec = new ErrorsProf(SendRequest(256, 2, null, out retBuff, vals.ByteBuffSize));
      if (ec.IsOk) {
        ec = (ErrorsProf)vals.FromByteBuff(retBuff, 0);
      }
      return ec;
    }

    /// <summary>
    /// Software resets the Novax Sensor
    /// - the device returns an answer, then resets
    /// </summary>
    /// <param name="toBootloader">choose wheter to jump into the bootloader at power up</param>
    public ErrorsProf DoReset(bool toBootloader) {
      byte[] dummyRetBuff;
      return new ErrorsProf(SendCommand(5, toBootloader ? 2 : 0, null, out dummyRetBuff, 0));
    }

    /// <summary>
    /// pre calibration at given temperature or humidity
    /// - wait until tmeout for first sensor, times for additional sensor in one RS485 network vary
    /// giving value of -640 in temperature precal, will result in taking average of temperature probe
    /// </summary>
    /// <param name="tempCal">performs a temperature calibration if true, humidity if false</param>
    public ErrorsProf DoPreCal(bool tempCal, PreCalPar preCalPar, out PreCalInfo preCalInfo) {
      preCalInfo = new PreCalInfo();
      ErrorsProf ec;
      byte[] retBuff;
      // Opcode 593 handles temperature and 513 humidity; index 0 starts the pre-calibration, while
      // 1 stores and 2 clears in the methods below.
      ec = new ErrorsProf(SendCommand(tempCal ? 593 : 513, 0, preCalPar.ToByteBuff(), out retBuff, preCalInfo.ByteBuffSize));
      if (ec.IsOk) {
        ec = (ErrorsProf)preCalInfo.FromByteBuff(retBuff, 0);
      }
      return ec;
    }


    /// <summary>
    /// writes  completed correction record to the correction record table depending on <paramref name="calPar"/>
    /// preceded by DoPreCal
    /// </summary>    
    /// <param name="tempCal">performs a temperature calibration if true, humidity otherwise</param>
    /// <param name="calPar">addresses entry which shall be written</param>
    /// <param name="sci">only valid if return is Ok</param>
    /// <remarks>if this returns with ErrCode NoPreCal, you may start DoPreCal again</remarks>
    public ErrorsProf DoStoreCal(bool tempCal, CalPar calPar, out StoreCalInfo sci) {
      sci = new StoreCalInfo();
      // Timeouts are raised to 4000 before the write and are not restored afterwards, so later
      // calls on this object keep the longer timeout.
      SetTimeouts(4000);
      ErrorsProf ec;
      byte[] retBuff;
      ec = new ErrorsProf( SendCommand(tempCal ? 593 : 513, 1, calPar.ToByteBuff(), out retBuff, sci.ByteBuffSize));
      if (ec.IsOk) {
        ec = (ErrorsProf)sci.FromByteBuff(retBuff, 0);
      }
      return ec;
    }

    /// <summary>
    /// erases the whole correctionab record 
    /// </summary>
    /// <param name="tempCal">tempCal=true erases the correction record concerning temperature, false concerning humidity</param>
    public ErrorsProf DoClrCal(bool tempCal, CalPar calPar) {
      // Clearing gets the same 4000 timeout as storing, and it also stays in effect afterwards.
      SetTimeouts(4000);
      byte[] retBuff;
      return new ErrorsProf(SendCommand(tempCal ? 593 : 513, 2, calPar.ToByteBuff(), out retBuff, 0));
    }

    /// <summary>  write new password to flash.      
    /// save data !
    /// </summary>
    /// <param name="pswChng">vom Anwender so gewählt</param>
    /// <remarks>Achtung: Sensor hat KEINEN Reset nach dem Passwortsetzen gemacht</remarks>
    public ErrorsProf DoChangePsw(tPswChng pswChng) {
      byte[] retBuff;
      return new ErrorsProf(SendCommand(514, 4, pswChng.ToByteBuff(), out retBuff, 0));
    }

    /// <summary>
    /// check if password is set / exists (regardless what it is)
    /// </summary>
    public ErrorsProf IsPasswordSet(out bool pswIsSet) {
      pswIsSet = false;
      sbyte valRet;
      ErrorsProf ec = GetNumeric(514, 4, out valRet);
      if (ec.IsOk) {
        // Any nonzero byte, including a negative one, counts as a password being set.
        pswIsSet = (valRet != 0) ? true : false;
      }
      return ec;
    }


    /// <summary>
    /// gets table of calibration entries for a certain temperature [°C]
    /// tempCal must be false
    /// </summary>
    /// <param name="calRefDataArray">array, will be smaller than MaxRefEntryIndex if in calibration table is set to uncorrected offset == 0 </param>
    /// <param name="temperature">in °C, reall used range: -100..+100°C</param>
    public ErrorsProf GetCalRefCompHumAll(double temperature, out tCalRefDataArray calRefDataArray) {
      ErrorsProf ec;
      byte[] retBuff;
      int calRefDataSize = new tCalRefData().ByteBuffSize; // presumtpuously constant
      int arraySize;
      Numeric<short> val = new Numeric<short>();
      // The temperature is sent in hundredths of °C: -40.5 becomes -4050.
      val.Value = Conv.DoubleToInt16(temperature * 100);
      // Index 255 with a negative length requests all entries, up to 255 bytes, in one reply of
      // variable length.
      ec = new ErrorsProf(SendRequest(1281, 255, val.ToByteBuff(), out retBuff, -255));
      // A reply that is not a whole multiple of the record size is rejected so that a partial
      // record is never decoded.
      if (ec.IsOk && (retBuff.Length % calRefDataSize != 0)) {
        ec = new ErrorsProf(ErrorsNovax.ErrProt.RetBufLenOL_GetRefCompHumAll);
      }
      if (ec.IsOk) {
        // The entry count comes from the reply length; for a record size of 6, a reply of 30 bytes
        // gives 5 entries.
        arraySize = (retBuff.Length / calRefDataSize);
        calRefDataArray = new tCalRefDataArray(arraySize);
        ec = (ErrorsProf)calRefDataArray.FromByteBuff(retBuff, 0);
      } else {
        // On failure an empty array is returned, never null.
        calRefDataArray = new tCalRefDataArray(0);
      }
      return ec;
    }

    
    /// <summary>
    /// gets index of refernce points with assigend data (but NOT neccessarily around the 5 salt references), 
    /// </summary>
    public ErrorsProf GetCalRefIndexes(out byte[] indexe) {
      return new ErrorsProf(SendRequest(1280, 7, null, out indexe, -MaxHumRefEntriesCnt));
    }

    public ErrorsProf GetCalRefIndexes(out RefIndexes[] indexe) {
      indexe = new RefIndexes[] { };
      byte[] buf;
      ErrorsProf ec = GetCalRefIndexes(out buf);
      if (ec.IsOk) {
        indexe = new RefIndexes[buf.Length];
        for (int i = 0; i < buf.Length; i++) {
          // Raw bytes are cast without checking, so values not defined in RefIndexes can appear.
          indexe[i] = (RefIndexes)buf[i];
        }
      }
      return ec;
    }

    /// <summary>
    ///<para> gets calibration entry for given temperature </para>
    ///<para> refEntry tells wich calibration data is requested, LessSig described in index 255</para>
    ///<para>temperature in °C, really used range: -100..+100°C</para>
    /// GetCalRefIndexes can be used to get the indexes which are otherwise assigned to nominal salt references
    /// </summary>
    /// <param name="refEntry">Index 255: LessSig</param>
    /// <param name="temperature">used range: -100..+100°C</param>
    public ErrorsProf GetCalRefCompHum(int refEntry, double temperature, out tCalRefData calRefData) {
      ErrorsProf ec;
      byte[] retBuff;
      Numeric<short> val = new Numeric<short>();
      val.Value = Conv.DoubleToInt16(temperature * 100);
      calRefData = new tCalRefData();
      ec = new ErrorsProf(SendRequest(1281, refEntry, val.ToByteBuff(), out retBuff, calRefData.ByteBuffSize));
      if (ec.IsOk) {
        ec = (ErrorsProf)calRefData.FromByteBuff(retBuff, 0);
      }
      return ec;
    }


    /// <summary>
    /// explaination see EntryForRefEntryIndex
    /// entries do not have to be in order (so index 13 can follow 1), but the last entry e.g. 13 must be followed by 0xFF
    /// </summary>
    public ErrorsProf GetCalPointEntryForRefEntries(out byte[] calPointEntries) {
      return new ErrorsProf(SendRequest(514, 1, null, out calPointEntries, MaxHumRefEntriesCnt));      
    }

    public ErrorsProf GetRefEntriesForCalPointEntries(out T_SpezRefEntryIndex[] refEntries) {
      refEntries = new T_SpezRefEntryIndex[] { };
      byte[] buf;
      // Unlike the other list reads, this one uses a fixed length of 13, so the device must send
      // exactly that many bytes.
      ErrorsProf ec = new ErrorsProf(SendRequest(514, 0, null, out buf, MaxHumCalPointsEntriesCnt));
      if (ec.IsOk) {
        refEntries = new T_SpezRefEntryIndex[buf.Length];
        for (int i = 0; i < buf.Length; i++) {
          refEntries[i] = (T_SpezRefEntryIndex)buf[i];
        }
      }
      return ec;
    }

    /// <summary>
    /// allows to see which corr. entries are used in contrast to the unused entries normally used during autogen
    /// </summary>
    public ErrorsProf GetUsedCalPointEntries(bool tempCal, out byte[] usedEntries) {
      byte[] buf;
      // Opcode 594 handles temperature and 514 humidity; the negative length allows up to 13
      // entries.
      ErrorsProf ec = new ErrorsProf(SendRequest(tempCal ? 594 : 514, 2, null, out buf, -MaxHumCalPointsEntriesCnt));
      if (ec.IsOk) {
        usedEntries = buf;
        return ec;
      } else {
        usedEntries = new byte[0];
        return ec;
      }
    }


    /// <summary>
    /// returns calpointdata (100..900°C), can be used for BOTH tempCal=true and false
    /// </summary>
    /// <param name="tempCal">temp is for internal temperature, </param>
    public ErrorsProf GetCalPointEntryInf(bool tempCal,  byte calPointEntryIndex, out CalPointEntryInf info) {
      info = new CalPointEntryInf();
      ErrorsProf ec;
      byte[] retBuff;
      ec = new ErrorsProf(SendRequest(tempCal ? 592 : 512, calPointEntryIndex, null, out retBuff, info.ByteBuffSize));
      if (ec.IsOk) {
        ec = (ErrorsProf)info.FromByteBuff(retBuff, 0);
      }
      return ec;
    }


    /// <summary>
    /// Set all Cal data to its initial values(but not clear cal records)
    /// to set the sensor in initial state, an additional reset is needed
    /// </summary>   
    public ErrorsProf SetToInitState() {
      byte[] dummyRetBuff;
      BOOLEAN bx = new BOOLEAN();
      // Sending false resets the data to initial values; GetInitState reads the same flag back
      // inverted.
      bx.Value = false;
      return new ErrorsProf(SendCommand(4, 0, bx.ToByteBuff(), out dummyRetBuff, 0));
    }


    /// <summary>
    /// check if sensor is in initial state / as delivered 
    /// </summary>
    /// <param name="isInit">true --> it is</param>
    public ErrorsProf GetInitState(out bool isInit) {
      ErrorsProf ec;
      byte[] retBuff;
      BOOLEAN b = new BOOLEAN();
      ec = new ErrorsProf(SendRequest(4, 0, null, out retBuff, 1));
      if (ec.IsOk) {
        ec = new ErrorsProf((ErrorsNovax)b.FromByteBuff(retBuff, 0));
      }
      if (ec.IsOk) {
        // The device flag is inverted: false on the device means the sensor is in its initial
        // state.
        isInit = !b.Value;
      } else {
        isInit = false;
      }
      return ec;
    }


    /// <summary>
    /// read guid and determine the type of the sensor
    /// </summary>
    public virtual ErrorsProf CheckGUID(out SensorKind kind)
    {
      kind = SensorKind.Unknown;
      // Any GUID that matches none of the known ones, including a read failure, leaves kind as
      // Unknown.
      Guid givenGuid = default(Guid);
      ErrorsProf ec = new ErrorsProf(GetDevGuid(ref givenGuid));
      if (ec.IsOk) {
        if (givenGuid.Equals(DEVICEGUID_HT_Exx)) {
          kind = SensorKind.HT_Exx;
          return ec;
        }
        if (givenGuid.Equals(DEVICEGUID_HT_Cxx)) {
          kind = SensorKind.HT_Cxx;
          return ec;
        }
        if (givenGuid.Equals(DEVICEGUID_T_Nxx)) {
          kind = SensorKind.T_Nxx;
          return ec;
        }
      }
      return ec;
    }

        /// <summary>
    /// read guid and determine the type of the sensor, false if none of the know sensor types
    /// </summary>
    /// <param name="ok">false if none of the know sensor types</param>
    public virtual ErrorsProf CheckGUID(out bool ok) {
      ok = false;
      SensorKind kind;
      ErrorsProf ec = CheckGUID(out kind);
      if (ec.IsOk) {
        ok = kind != SensorKind.Unknown;
      }
      return ec;
    }

    /// <summary>
    /// checks that the password consists of letters and digits only
    /// </summary>
    public static bool CheckPswChars(string psw) {
      bool ok = true;
      // Upper-casing lets one A..Z range cover lower case too; an empty string passes.
      string pswUC = psw.ToUpper();
      foreach (char c in pswUC) {
        if (!(c >= 'A' && c <= 'Z')) {
          if(!Conv.IsNumeric(c)){
            ok = false;
          }
        }
      }
      return ok;
    }

    /// <summary>checks the range 1..9999
    /// </summary>
    public static bool CheckPswCompatibilityNumOnly(string psw) {
      int pswNr = 0;
      bool ok = true;
      if (psw.Length != 4) {
        ok = false;
      }
      if (ok) {
        foreach (char c in psw) {
          if (!Conv.IsNumeric(c)) {
            ok = false;
          }
        }
      }
      // A 4-digit check alone would accept "0000", so the value is parsed and then required to be
      // at least 1 below.
      if (ok && !int.TryParse(psw, out pswNr) ) {
        ok = false;
      }
      // This check runs even after an earlier failure; pswNr is then 0 and ok stays false, so the
      // result does not change.
      if (pswNr < 1 ) {
        ok = false;
      }
      return ok;
    }

    public enum RefIndexes : byte {
      Salt4 = 0,
      Salt6 = 1,
      Salt11 = 2,
      /// <summary>
      /// Enum values follow device index order, not humidity order, so Salt23 is 12 and Salt43 is
      /// 13.
      /// </summary>
      Salt23 = 12,
      Salt33 = 3,
      Salt43 = 13,
      Salt53 = 4,      
      Salt58 = 11,  // for HT:E only
      Salt75 = 5,      
      Salt84 = 6,
      Salt90 = 7,      
      Salt97 = 8,
      Salt98 = 9,      
      Water = 10,      
    };

    /// <summary>
    /// all humidity sensor types
    /// </summary>
    public static readonly SensorKind[] HumSensors = { SensorKind.HT_Exx, SensorKind.HT_Cxx };

    /// <summary>all possible indices of correction points aka entries</summary>
    public enum T_SpezRefEntryIndex : byte {

      /// <summary>index of correction point</summary>
      RefEntry_01 = 0,
      RefEntry_02 = 1,
      RefEntry_03 = 2,
      RefEntry_04 = 3,
      RefEntry_05 = 4,
      RefEntry_06 = 5,
      RefEntry_07 = 6,
      RefEntry_08 = 7,
      RefEntry_09 = 8,
      RefEntry_10 = 9,
      RefEntry_11 = 10,
      RefEntry_12 = 11,
      RefEntry_13 = 12,
      RefEntry_14 = 13,
      RefEntry_15 = 14,


      /// <summary>
      /// get simple dummy value from correction point
      /// </summary>
      AutoGen = 253,
      /// <summary>correction points has been set manually, can't be overwritten by auto generation</summary>
      ManCal = 254,
      /// <summary>means no calibration point assigned</summary>
      NoCal = 255
    };


    #endregion // Basic methods        

  }

  
}
