/*
 * Defines the binary records exchanged as byte buffers, each implementing INovaxConverter:
 * ByteBuffSize gives the record's length, ToByteBuff writes it, and FromByteBuff fills it from a
 * buffer at a start index. Most classes create their field objects in the constructor and register
 * them one by one with their own CustomNovaxTypeHelper, then pass all three converter members to
 * that helper, so the order of the RegNewProperty calls is the field list the helper is given.
 * PreCalPar, MvalFull, MvalBase and MAStr lay their fields out by hand instead: the size is the
 * sum of the field sizes, writing copies each field at a running offset, and reading walks the
 * same order and skips the remaining fields once a result reports an error. Many physical values
 * are stored as signed 16-bit integers in hundredths and exposed as doubles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlsaRel;
using Utils;
using Utils.Timers;





namespace zaldaVia
{
/// <summary>
/// Holds no state of its own; the nested record types are what the rest of the program builds, and
/// they read the two size constants below from this enclosing class.
/// </summary>
public class NovaxTypes : BaseDataTypes
{
    /// <summary>
    /// Length passed to the shorter STRf fields; the 12-character limits declared in tPswChng and
    /// CalPar are one less than this value.
    /// </summary>
    protected const int shortSenseepstrSize = 13;
    /// <summary>
    /// Length passed to the longer STRf fields; the 19-character limits in CalPar are one less than
    /// this value.
    /// </summary>
    protected const int senseepstrSize = 20;

    public NovaxTypes()
	{}

    #region NovaxTypes

    /// <summary>
    /// One flag byte whose bits 1 and 2 are exposed as booleans; bit 0 and bits 3 to 7 travel in
    /// the buffer without a property.
    /// </summary>
    public class tCalRefDataFlags : INovaxConverter
    {
        public Numeric<Byte> Value { get; private set; }
        /// <summary>
        /// The byte is widened to uint so the GetBit extension on uint can read it.
        /// </summary>
        public bool b1_twarningMinWarning { get { return ((uint)Value.Value).GetBit(1); } }
        public bool b2_twarningMaxWarning { get { return ((uint)Value.Value).GetBit(2); } }

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();

        public tCalRefDataFlags()
        {
            Value = th.RegNewProperty(new Numeric<Byte>());
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
    }

    /// <summary>
    /// Fixed layout of four 15-element arrays followed by one count byte, in constructor order:
    /// Calval, CalSoll, RefEntryIndex, IndexCalPointEntry, CalibratedCalPointEntries.
    /// </summary>
    [Serializable]
    public class T_Calstruct : INovaxConverter
    {
        NumericArray<Int16> _Calval;
        NumericArray<Int16> _CalSoll;
        NumericArray<Byte> _RefEntryIndex;
        NumericArray<Byte> _IndexCalPointEntry;
        Numeric<Byte> _CalibratedCalPointEntries;

        /// <summary>
        /// The getter widens the stored Int16 values to int. The setter narrows them back through
        /// IntArrToInt16Arr, so values outside the Int16 range depend on that conversion.
        /// </summary>
        public int[] Calval { get { return _Calval.ToArray().Int16ArrToIntArr(); } set { _Calval.FromArray(value.IntArrToInt16Arr()); } }
        public int[] CalSoll { get { return _CalSoll.ToArray().Int16ArrToIntArr(); } set { _CalSoll.FromArray(value.IntArrToInt16Arr()); } }

        /// <summary>
        /// Exposes each stored byte as a SpezRefEntryIndex, whether or not the byte matches one of
        /// the three named members.
        /// </summary>
        public RefEntryIndex.SpezRefEntryIndex[] RefEntryIndex
        {
            get
            {
                RefEntryIndex.SpezRefEntryIndex[] ret = new RefEntryIndex.SpezRefEntryIndex[_RefEntryIndex.Length];
                for (int i = 0; i < ret.Length; i++)
                    ret[i] = (RefEntryIndex.SpezRefEntryIndex)_RefEntryIndex.Value[i].Value;
                return ret;
            }
            // The loop runs over all 15 stored entries and reads value[i] for each. A shorter
            // array throws IndexOutOfRangeException partway through the loop, and entries past the
            // fifteenth are ignored.
            set { for (int i = 0; i < _RefEntryIndex.Length; i++) _RefEntryIndex.Value[i].Value = (byte)value[i]; }
        }
        public byte[] IndexCalPointEntry { get { return _IndexCalPointEntry.ToArray(); } set { _IndexCalPointEntry.FromArray(value); } }
        /// <summary>
        /// The setter casts int to byte. In the default unchecked context 300 is stored as 44, and
        /// -1 is stored as 255.
        /// </summary>
        public int CalibratedCalPointEntries { get { return _CalibratedCalPointEntries.Value; } set { _CalibratedCalPointEntries.Value = (byte)value; } }

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public T_Calstruct()
        {
            _Calval = th.RegNewProperty(new NumericArray<Int16>(15));
            _CalSoll = th.RegNewProperty(new NumericArray<Int16>(15));
            _RefEntryIndex = th.RegNewProperty(new NumericArray<Byte>(15));
            _IndexCalPointEntry = th.RegNewProperty(new NumericArray<Byte>(15));
            _CalibratedCalPointEntries = th.RegNewProperty(new Numeric<Byte>());
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
    }

    /// <summary>
    /// Holds refEntCnt tCalRefData records registered back to back, so the buffer size is refEntCnt
    /// times the size of one record. A count of 0 gives an empty array, and a negative count throws
    /// OverflowException when the array is created.
    /// </summary>
    public class tCalRefDataArray : INovaxConverter
    {
        public tCalRefData[] Value { get; private set; }

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public tCalRefDataArray(int refEntCnt)
        {
            Value = new tCalRefData[refEntCnt];
            for (int i = 0; i < refEntCnt; i++)
            {
                // Each entry is registered in index order, so Value[0] comes first in the buffer.
                Value[i] = th.RegNewProperty(new tCalRefData());
            }
        }

        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
    }

    /// <summary>
    /// Record layout in constructor order: flag byte, humidity in hundredths as Int16, then the
    /// Calrefnr byte.
    /// </summary>
    public class tCalRefData : INovaxConverter
    {
        public tCalRefDataFlags Flags { get; private set; }
        public double RefHum
        {
            // Converts the stored hundredths to a double, for example a stored 4567 reads as
            // 45.67; the Int16 range limits readable values to -327.68 through 327.67.
            get { return refHum.Value / 100.0; }
            // 45.67 becomes 4567.0 before DoubleToInt16 turns it into the stored integer.
            set { refHum.Value = (value * 100.0).DoubleToInt16(); }
        }
        Numeric<Int16> refHum;
        public Numeric<Byte> Calrefnr { get; private set; }

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public tCalRefData()
        {
            Flags = th.RegNewProperty(new tCalRefDataFlags());
            refHum = th.RegNewProperty(new Numeric<Int16>());
            Calrefnr = th.RegNewProperty(new Numeric<Byte>());
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
    }

    /// <summary>
    /// Two fixed STRf fields of shortSenseepstrSize, new password first and old password second in
    /// the buffer.
    /// </summary>
    public class tPswChng : INovaxConverter
    {
        /// <summary>
        /// Matches the 12-character limit that is one less than the 13-byte STRf fields below.
        /// </summary>
        public const int MaxPswLenght = 12;

        public String NewPsw
        {
            get { return newPsw.Value; }
            set { newPsw.Value = value; }
        }
        public String OldPsw
        {
            get { return oldPsw.Value; }
            set { oldPsw.Value = value; }
        }
        STRf newPsw;
        STRf oldPsw;

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public tPswChng()
        {
            // Registration order sets the buffer order, so swapping these two lines swaps where
            // the passwords sit.
            newPsw = th.RegNewProperty(new STRf(shortSenseepstrSize));
            oldPsw = th.RegNewProperty(new STRf(shortSenseepstrSize));
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
    }

    /// <summary>
    /// One byte read as a SpezRefEntryIndex. Only 0xfd, 0xfe and 0xff have names, and any other
    /// byte value casts to an unnamed enum value.
    /// </summary>
    public class RefEntryIndex : INovaxConverter
    {
        public enum SpezRefEntryIndex
        {
            SRE_autoGen = 0xfd,
            SRE_manCal = 0xfe,
            SRE_noCal = 0xff
        }
        Numeric<Byte> _Value;

        public SpezRefEntryIndex Value { get { return (SpezRefEntryIndex)_Value.Value; } set { _Value.Value = (byte)value; } }

        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }

        #endregion
        /// <summary>
        /// Declared after the members that use it, but field initializers run before the
        /// constructor body, so th exists when RegNewProperty is called.
        /// </summary>
        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public RefEntryIndex()
        {
            _Value = th.RegNewProperty(new Numeric<Byte>());
        }
    }

    /// <summary>
    /// One calibration point record. Field order in the buffer follows the constructor: reference
    /// index, Ref25Val, Calvisum, Caldate, Calsoll, Calval, Caltemp, two reserved UInt16 values,
    /// Calinstr.
    /// </summary>
    public class CalPointEntryInf : INovaxConverter
    {
        /// <summary>
        /// False only for SRE_noCal and SRE_autoGen, so SRE_manCal (0xfe) and every ordinary index
        /// byte count as calibrated.
        /// </summary>
        public bool IsCalibrated { get { return RefEntryIndex.Value != NovaxTypes.RefEntryIndex.SpezRefEntryIndex.SRE_noCal && RefEntryIndex.Value != NovaxTypes.RefEntryIndex.SpezRefEntryIndex.SRE_autoGen; } }

        public RefEntryIndex RefEntryIndex { get; private set; }
        /// <summary>
        /// Stored in hundredths, so 25.0 is held as 2500.
        /// </summary>
        public double Ref25Val
        {
            get { return _Ref25Val.Value / 100.0; }
            set { _Ref25Val.Value = (value * 100.0).DoubleToInt16(); }
        }
        Numeric<Int16> _Ref25Val;

        public STRf Calvisum { get; private set; }

        public T_DATIM Caldate { get; private set; }

        public double Calsoll
        {
            get { return _Calsoll.Value / 100.0; }
            set { _Calsoll.Value = (value * 100.0).DoubleToInt16(); }
        }
        public double Calval
        {
            get { return _Calval.Value / 100.0; }
            set { _Calval.Value = (value * 100.0).DoubleToInt16(); }
        }

        /// <summary>
        /// Target minus measured value, e.g. Calsoll 25.00 and Calval 24.50 give 0.50. Computed on
        /// each read and marked to be skipped by XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public double CorrValue { get { return Calsoll - Calval; } }

        public double Caltemp
        {
            get { return _Caltemp.Value / 100.0; }
            set { _Caltemp.Value = (value * 100.0).DoubleToInt16(); }
        }

        Numeric<Int16> _Calsoll;
        Numeric<Int16> _Calval;
        Numeric<Int16> _Caltemp;
        public STRf Calinstr { get; private set; }

        /// <summary>
        /// The chained this() runs first and creates RefEntryIndex. Without it the next line would
        /// dereference null.
        /// </summary>
        public CalPointEntryInf(double ref25Val)
            : this()
        {
            // A new point starts marked SRE_noCal, so IsCalibrated is false until the index is
            // changed.
            RefEntryIndex.Value = NovaxTypes.RefEntryIndex.SpezRefEntryIndex.SRE_noCal;
            Ref25Val = ref25Val;
        }
        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public CalPointEntryInf()
        {
            RefEntryIndex = th.RegNewProperty(new RefEntryIndex());
            _Ref25Val = th.RegNewProperty(new Numeric<Int16>());
            Calvisum = th.RegNewProperty(new STRf(shortSenseepstrSize));
            Caldate = th.RegNewProperty(new T_DATIM());
            _Calsoll = th.RegNewProperty(new Numeric<Int16>());
            _Calval = th.RegNewProperty(new Numeric<Int16>());
            _Caltemp = th.RegNewProperty(new Numeric<Int16>());
            // The reserved array is kept in no field and exposes no property. It sits between
            // Caltemp and Calinstr in the registration order.
            NovaxArray<Numeric<UInt16>> reserved = th.RegNewProperty(new NovaxArray<Numeric<UInt16>>(2));
            // Fills each of the two slots with a fresh Numeric after the array itself has been
            // registered.
            for (int i = 0; i < reserved.Length; i++) reserved[i] = new Numeric<UInt16>();
            Calinstr = th.RegNewProperty(new STRf(senseepstrSize));
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
    }

    /// <summary>
    /// 32-bit status word from storing a calibration. Bits 0 through 5 are exposed, and higher bits
    /// have no property.
    /// </summary>
    public class StoreCalFlags : INovaxConverter
    {
        public Numeric<UInt32> Value { get; private set; }
        public bool b0_CalSuccess { get { return Value.Value.GetBit(0); } }
        public bool b1_PasswordError { get { return Value.Value.GetBit(1); } }
        public bool b2_SpaceErrors { get { return Value.Value.GetBit(2); } }
        public bool b3_FoldErrors { get { return Value.Value.GetBit(3); } }
        public bool b4_NoEmptyCalPointEntry { get { return Value.Value.GetBit(4); } }
        public bool b5_RefLockInError { get { return Value.Value.GetBit(5); } }

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public StoreCalFlags()
        {
            Value = th.RegNewProperty(new Numeric<UInt32>());
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
    }

    /// <summary>
    /// Layout: SpaceErrors, FoldErrors, then the 32-bit flag word, in that order.
    /// </summary>
    public class StoreCalInfo : INovaxConverter
    {
        public Numeric<UInt16> SpaceErrors { get; private set; }
        public Numeric<UInt16> FoldErrors { get; private set; }
        public StoreCalFlags Flags { get; private set; }

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public StoreCalInfo()
        {
            SpaceErrors = th.RegNewProperty(new Numeric<UInt16>());
            FoldErrors = th.RegNewProperty(new Numeric<UInt16>());
            Flags = th.RegNewProperty(new StoreCalFlags());
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
    }

    /// <summary>
    /// Calibration request record. Buffer order: target value in hundredths, ClrCalPointEntries,
    /// CalSelect, date/time, Calinstr, Calvisum, Password.
    /// </summary>
    public class CalPar : INovaxConverter
    {
        Numeric<Int16> sollVal;
        public double SollVal
        {
            get { return sollVal.Value / 100.0; }
            set { sollVal.Value = (value * 100.0).DoubleToInt16(); }
        }
        public Numeric<UInt16> ClrCalPointEntries { get; private set; }
        public Numeric<Byte> CalSelect { get; private set; }
        public T_DATIM Caldate { get; private set; }
        public STRf Calinstr { get; private set; }
        public STRf Calvisum { get; private set; }
        public STRf Password { get; private set; }

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public CalPar()
        {
            sollVal = th.RegNewProperty(new Numeric<Int16>());
            ClrCalPointEntries = th.RegNewProperty(new Numeric<UInt16>());
            CalSelect = th.RegNewProperty(new Numeric<Byte>());
            Caldate = th.RegNewProperty(new T_DATIM());
            Calinstr = th.RegNewProperty(new STRf(senseepstrSize));
            Calvisum = th.RegNewProperty(new STRf(shortSenseepstrSize));
            Password = th.RegNewProperty(new STRf(senseepstrSize));
        }

        /// <summary>
        /// Each limit is one less than the STRf length its field was created with: 13 for Calvisum
        /// and 20 for Calinstr and Password.
        /// </summary>
        public const int CalVisumMaxLength = 12;
        public const int CalInstrMaxLength = 19;
        public const int PasswordMaxLength = 19;
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
    }

    /// <summary>
    /// Status counters and selections read before calibration. Six UInt16 counters come first, then
    /// three bytes, then the 32-bit calibration flags.
    /// </summary>
    public class PreCalInfo : INovaxConverter
    {
        public UInt16 LockInRefEntries
        { get { return lockInRefEntries.Value; } set { lockInRefEntries.Value = value; } }
        Numeric<UInt16> lockInRefEntries;
        public UInt16 LockInUrefCalPointEntries
        { get { return lockInUrefCalPointEntries.Value; } set { lockInUrefCalPointEntries.Value = value; } }
        Numeric<UInt16> lockInUrefCalPointEntries;
        public UInt16 UnUsedCalPointEntries
        { get { return unUsedCalPointEntries.Value; } set { unUsedCalPointEntries.Value = value; } }
        Numeric<UInt16> unUsedCalPointEntries;
        public UInt16 RefTempWarning
        { get { return refTempWarning.Value; } set { refTempWarning.Value = value; } }
        Numeric<UInt16> refTempWarning;
        public UInt16 RefDistWarningsWs { get { return _URefDistWarningsWs.Value; } set { _URefDistWarningsWs.Value = value; } }
        Numeric<UInt16> _URefDistWarningsWs;
        public UInt16 RefDistWarningsOs { get { return _URefDistWarningsOs.Value; } set { _URefDistWarningsOs.Value = value; } }
        Numeric<UInt16> _URefDistWarningsOs;
        public Byte RecRefEntry
        { get { return recRefEntry.Value; } set { recRefEntry.Value = value; } }
        Numeric<Byte> recRefEntry;
        public Byte RecURefCalPointEntry
        { get { return recURefCalPointEntry.Value; } set { recURefCalPointEntry.Value = value; } }
        Numeric<Byte> recURefCalPointEntry;
        public Byte RecCalSelect
        { get { return recCalSelect.Value; } set { recCalSelect.Value = value; } }
        Numeric<Byte> recCalSelect;
        /// <summary>
        /// The public setter swaps only this property's reference; registration with th happened
        /// once, in the constructor.
        /// </summary>
        public T_CalFlags CalFlags { get; set; }

        /// <summary>
        /// Stopwatch started at the beginning of every FromByteBuff call. FromByteBuffTime reads
        /// it.
        /// </summary>
        TimerHighRes FromByteBuffTimeTimer = new TimerHighRes();

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public PreCalInfo()
        {
            lockInRefEntries = th.RegNewProperty(new Numeric<UInt16>());
            lockInUrefCalPointEntries = th.RegNewProperty(new Numeric<UInt16>());
            unUsedCalPointEntries = th.RegNewProperty(new Numeric<UInt16>());
            refTempWarning = th.RegNewProperty(new Numeric<UInt16>());
            _URefDistWarningsWs = th.RegNewProperty(new Numeric<UInt16>());
            _URefDistWarningsOs = th.RegNewProperty(new Numeric<UInt16>());
            recRefEntry = th.RegNewProperty(new Numeric<Byte>());
            recURefCalPointEntry = th.RegNewProperty(new Numeric<Byte>());
            recCalSelect = th.RegNewProperty(new Numeric<Byte>());
            CalFlags = th.RegNewProperty(new T_CalFlags());
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return th.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            // Started before parsing, so a later FromByteBuffTime includes the parse and
            // everything after it.
            FromByteBuffTimeTimer.StpWatchStart();
            return th.FromByteBuff(buff, startIndex);
        }
        #endregion
        /// <summary>
        /// Returns a split from the stopwatch restarted by the most recent FromByteBuff call.
        /// Before any parse, this class has not started the stopwatch.
        /// </summary>
        public long FromByteBuffTime { get { return FromByteBuffTimeTimer.StpWatchSplit(); } }

    }

    /// <summary>
    /// Builds its layout by hand: date/time first, then the warning level in hundredths. The fields
    /// are not registered with a helper.
    /// </summary>
    public class PreCalPar : INovaxConverter
    {
        public T_DATIM DatTim { get; set; }
        public double URefDistWarnLevel
        {
            get { return _URefDistWarnLevel.Value / 100.0; }
            // A level of 1.5 becomes 150.0 before conversion to Int16.
            set { _URefDistWarnLevel.Value = ((value) * 100).DoubleToInt16(); }
        }
        Numeric<Int16> _URefDistWarnLevel;

        public PreCalPar()
        {
            DatTim = new T_DATIM();
            _URefDistWarnLevel = new Numeric<short>();
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get
            {
                // The buffer length always equals the date/time size plus the 2-byte Int16, the
                // same order ToByteBuff writes.
                return DatTim.ByteBuffSize + _URefDistWarnLevel.ByteBuffSize;
            }
        }

        public byte[] ToByteBuff()
        {
            int offset = 0;
            byte[] ret = new byte[ByteBuffSize];
            DatTim.ToByteBuff().CopyTo(ret, offset);
            // Advancing by the date/time size places the level directly after it; without this
            // step it would overwrite the date.
            offset += DatTim.ByteBuffSize;
            _URefDistWarnLevel.ToByteBuff().CopyTo(ret, offset);
            return ret;
        }

        /// <summary>
        /// Reads the same two fields in write order and wraps each field result, which is expected
        /// to be an ErrorsNovax, in an ErrorsProf.
        /// </summary>
        public object FromByteBuff(byte[] buff, int startIndex)
        {
            ErrorsProf ret = new ErrorsProf();
            if (ret.IsOk)
            {
                ret = new ErrorsProf(DatTim.FromByteBuff(buff, startIndex) as ErrorsNovax);
                // startIndex is a local copy, so advancing it here moves only this method's
                // reading position.
                startIndex += DatTim.ByteBuffSize;
            }
            if (ret.IsOk)
            {
                ret = new ErrorsProf(_URefDistWarnLevel.FromByteBuff(buff, startIndex) as ErrorsNovax);
            }
            return ret;
        }
        #endregion
    }

    /// <summary>
    /// One full measurement: calibrated values, uncalibrated values, a tenths-scaled Int16, and a
    /// 16-bit status word, laid out by hand in that order.
    /// </summary>
    [Serializable]
    public class MvalFull : INovaxConverter
    {
        public MvalBase CalibratedValues { get; private set; }
        public MvalBase UnCalibratedValues { get; private set; }
        Numeric<Int16> _DxxVal;
        public double DxxVal
        {
            // Scaled in tenths, unlike the hundredths used elsewhere, so a stored 235 reads as
            // 23.5. It has no setter, so only FromByteBuff changes it.
            get { return _DxxVal.Value / 10.0; }
        }
        public T_StatFlags StatFlags { get; private set; }

        public MvalFull()
        {
            CalibratedValues = new MvalBase();
            UnCalibratedValues = new MvalBase();
            _DxxVal = new Numeric<Int16>();
            StatFlags = new T_StatFlags();
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get
            {
                // With each MvalBase made of two Int16 values, this sums both MvalBase sizes, the
                // Int16 and the status word size.
                return CalibratedValues.ByteBuffSize + UnCalibratedValues.ByteBuffSize
                    + _DxxVal.ByteBuffSize + StatFlags.ByteBuffSize;
            }
        }

        public byte[] ToByteBuff()
        {
            int offset = 0;
            byte[] ret = new byte[ByteBuffSize];
            CalibratedValues.ToByteBuff().CopyTo(ret, offset);
            offset += CalibratedValues.ByteBuffSize;
            UnCalibratedValues.ToByteBuff().CopyTo(ret, offset);
            offset += UnCalibratedValues.ByteBuffSize;
            _DxxVal.ToByteBuff().CopyTo(ret, offset);
            offset += _DxxVal.ByteBuffSize;
            StatFlags.ToByteBuff().CopyTo(ret, offset);
            return ret;
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            ErrorsProf ret = new ErrorsProf();
            // MvalBase and T_StatFlags return ErrorsProf directly, so their results are cast. The
            // Int16 field returns an ErrorsNovax that has to be wrapped.
            ret = (ErrorsProf)CalibratedValues.FromByteBuff(buff, startIndex);
            // Advanced even when the read failed, but later fields are skipped by the IsOk checks
            // that follow.
            startIndex += CalibratedValues.ByteBuffSize;
            if (ret.IsOk)
            {
                ret = (ErrorsProf)UnCalibratedValues.FromByteBuff(buff, startIndex);
                startIndex += UnCalibratedValues.ByteBuffSize;
            }
            if (ret.IsOk)
            {
                ret = new ErrorsProf(_DxxVal.FromByteBuff(buff, startIndex) as ErrorsNovax);
                startIndex += _DxxVal.ByteBuffSize;
            }
            if (ret.IsOk)
            {
                ret = (ErrorsProf)StatFlags.FromByteBuff(buff, startIndex);
            }
            return ret;
        }

        #endregion
    }

    /// <summary>
    /// Temperature and humidity, each an Int16 in hundredths, with temperature first in the buffer.
    /// </summary>
    [Serializable]
    public class MvalBase : INovaxConverter
    {
        public double Temperature
        {
            // A stored -1234 reads as -12.34, so negative temperatures survive the signed storage.
            get { return temperature.Value / 100.0; }
            set { temperature.Value = ((value) * 100.0).DoubleToInt16(); }
        }
        public double Hum
        {
            get { return hum.Value / 100.0; }
            set { hum.Value = ((value) * 100).DoubleToInt16(); }
        }
        /// <summary>
        /// Created inline, so both fields exist before any constructor code and before the buffer
        /// members are called.
        /// </summary>
        Numeric<Int16> temperature = new Numeric<Int16>();
        Numeric<Int16> hum = new Numeric<Int16>();
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get
            {
                return temperature.ByteBuffSize + hum.ByteBuffSize;
            }
        }

        public byte[] ToByteBuff()
        {
            int offset = 0;
            byte[] ret = new byte[ByteBuffSize];
            temperature.ToByteBuff().CopyTo(ret, offset);
            offset += temperature.ByteBuffSize;
            hum.ToByteBuff().CopyTo(ret, offset);
            return ret;
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            ErrorsProf ret = new ErrorsProf();
            // Offsets are counted from startIndex, so the record can sit anywhere inside a larger
            // buffer such as MvalFull's.
            int offset = startIndex;
            ret = new ErrorsProf(temperature.FromByteBuff(buff, offset) as ErrorsNovax);
            offset += temperature.ByteBuffSize;
            if (ret.IsOk)
            {
                ret = new ErrorsProf(hum.FromByteBuff(buff, offset) as ErrorsNovax);
            }
            return ret;
        }

        #endregion
    }

    /// <summary>
    /// 32-bit calibration flag word. Only bits 0 and 3 are exposed, and the word itself has no
    /// setter.
    /// </summary>
    public class T_CalFlags : INovaxConverter
    {
        public UInt32 Value
        {
            get { return _flags.Value; }
        }
        public bool B0_PasswordIsSet { get { return _flags.Value.GetBit(0); } }
        public bool B3_DewProtectionActivated { get { return _flags.Value.GetBit(3); } }

        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return _flags.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return _flags.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            // The field's ErrorsNovax result is wrapped so callers get an ErrorsProf like the
            // other records return.
            return new ErrorsProf(_flags.FromByteBuff(buff, startIndex) as ErrorsNovax);
        }
        #endregion
        private Numeric<UInt32> _flags = new Numeric<UInt32>();
    }

    /// <summary>
    /// 16-bit status word for a measurement, exposing bits 0 through 10.
    /// </summary>
    [Serializable]
    public class T_StatFlags : INovaxConverter
    {
        /// <summary>
        /// Declared Int32 while the stored field is UInt16, so the value is widened and is never
        /// negative.
        /// </summary>
        public Int32 Value
        {
            get { return _flags.Value; }
        }
        /// <summary>
        /// Each flag casts the value to uint so the uint GetBit extension can test it.
        /// </summary>
        public bool B0_overFlowTemp { get { return ((uint)_flags.Value).GetBit(0); } }
        public bool B1_underFlowTemp { get { return ((uint)_flags.Value).GetBit(1); } }
        public bool B2_overFlowAcOutSense { get { return ((uint)_flags.Value).GetBit(2); } }
        public bool B3_underFlowAcOutSense { get { return ((uint)_flags.Value).GetBit(3); } }
        public bool B4_overFlowAcIn { get { return ((uint)_flags.Value).GetBit(4); } }
        public bool B5_underFlowAcIn { get { return ((uint)_flags.Value).GetBit(5); } }
        public bool B6_errorTemp { get { return ((uint)_flags.Value).GetBit(6); } }
        public bool B7_errorHum { get { return ((uint)_flags.Value).GetBit(7); } }
        public bool B8_noInit { get { return ((uint)_flags.Value).GetBit(8); } }
        public bool B9_NoFactHCal { get { return ((uint)_flags.Value).GetBit(9); } }
        public bool BA_DummyVals { get { return ((uint)_flags.Value).GetBit(10); } }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get { return _flags.ByteBuffSize; }
        }

        public byte[] ToByteBuff()
        {
            return _flags.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return new ErrorsProf(_flags.FromByteBuff(buff, startIndex) as ErrorsNovax);
        }
        #endregion
        private Numeric<UInt16> _flags = new Numeric<UInt16>();
    }

    /// <summary>
    /// Address request: a 16-bit start address followed by a one-byte count, three bytes in total
    /// if Numeric sizes match the type widths.
    /// </summary>
    public class MAStr : INovaxConverter
    {
        public Numeric<UInt16> StartAddress { get; private set; }
        public Numeric<Byte> DataCount { get; private set; }

        /// <summary>
        /// this() creates both Numeric fields first, then the parameters are copied in; the
        /// parameter names hide the properties, which is why this. is needed.
        /// </summary>
        public MAStr(UInt16 StartAddress, byte DataCount)
            : this()
        {
            this.StartAddress.Value = StartAddress;
            this.DataCount.Value = DataCount;
        }
        public MAStr()
        {
            StartAddress = new Numeric<ushort>();
            DataCount = new Numeric<byte>();
        }
        #region INovaxConverter Members

        public int ByteBuffSize
        {
            get
            {
                return StartAddress.ByteBuffSize + DataCount.ByteBuffSize;
            }
        }

        public byte[] ToByteBuff()
        {
            int offset = 0;
            byte[] ret = new byte[ByteBuffSize];
            StartAddress.ToByteBuff().CopyTo(ret, offset);
            offset += StartAddress.ByteBuffSize;
            DataCount.ToByteBuff().CopyTo(ret, offset);
            return ret;
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            int offset = startIndex;
            ErrorsProf ret = new ErrorsProf(StartAddress.FromByteBuff(buff, offset) as ErrorsNovax);
            offset += StartAddress.ByteBuffSize;
            if (ret.IsOk)
            {
                ret = new ErrorsProf(DataCount.FromByteBuff(buff, offset) as ErrorsNovax);
            }
            return ret;
        }
        #endregion
    }

    /// <summary>
    /// One byte holding a T_DummyKind. The enum members are implicitly 0 and 1, and other byte
    /// values still cast.
    /// </summary>
    public class TDummyKind : INovaxConverter
    {
        public enum T_DummyKind { nSens_HT_Exx, nSens_T_Nxx }

        /// <summary>
        /// True only for nSens_HT_Exx. Any other value, including unnamed ones, gives false.
        /// </summary>
        public static bool IsHumDummyKind(T_DummyKind DummyKind)
        {
            return DummyKind == TDummyKind.T_DummyKind.nSens_HT_Exx;
        }
        Numeric<Byte> _DummyKind;

        /// <summary>
        /// The setter narrows the enum to byte. This is lossless for the two named values.
        /// </summary>
        public T_DummyKind DummyKind { get { return (T_DummyKind)_DummyKind.Value; } set { _DummyKind.Value = (byte)value; } }

        #region INovaxConverter Members

        CustomNovaxTypeHelper th = new CustomNovaxTypeHelper();
        public TDummyKind()
        {
            _DummyKind = th.RegNewProperty(new Numeric<Byte>());
        }
        public int ByteBuffSize
        {
            get
            {
                return th.ByteBuffSize;
            }
        }

        public byte[] ToByteBuff()
        {
            return th.ToByteBuff();
        }

        public object FromByteBuff(byte[] buff, int startIndex)
        {
            return th.FromByteBuff(buff, startIndex);
        }

        #endregion
    }

    #endregion
}
}
