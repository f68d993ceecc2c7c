namespace zaldaVia {
  using System;

  /// <summary>Stellt an Errors im Sinne von Fehlermeldungen zur Verfügung. Wrapper um Errors aus Class Library
  /// Benutzung: try,catch.
  /// </summary>
  [Serializable]
  public class ErrorsProf : AlsaRel.ErrorsNovax {

    /// error codes as defined in profile
    public enum ErrProfile {
      /// <summary>
      /// transmission fehlerfrei
      /// </summary>
      OK = 0,
      /// <summary>
      /// Sensorfehler
      /// </summary>
      Senserr = 16,
      /// <summary>
      /// Ueber/Unterlauf
      /// </summary>
      Overflow = 0x12,
      /// <summary>
      /// s.o.
      /// </summary>
      Underflow = 0x13,
      /// <summary>
      /// Messwert ausserhalb Messbereich
      /// </summary>
      Range = 0x14,
      /// <summary>
      /// Status error
      /// </summary>
      Status = 0x15,
      /// <summary>
      /// Wrong password
      /// </summary>
      Psw = 0x16,
      /// <summary>
      /// calibration not possible
      /// </summary>
      NoPreCal = 0x17,
      /// <summary>
      /// Wrong signature
      /// </summary>
      WrongSig = 0x19,
      /// <summary>
      /// opcode / index non existent
      /// </summary>
      NotSupported = 0x1A,
      /// <summary>
      /// compensated dummy value outside sensor formula, 
      /// value will be stored, but Communication Protocol returns WRN_ranCorr
      /// </summary>
      WRN_ranCorr = 0x80
    };

    /// <summary>
    /// überschriebener Fehlercode des Base Klasse
    /// </summary>
    public override Enum ErrorCode {
      // Codes defined in ErrProfile are returned as that enum; any other value falls back to the
      // base class mapping, so profile codes win where both share a value.
      get {
        Enum ret;
        int ecInt = ErrorCodeAsInt; // bytewert

        // Enum.IsDefined needs the boxed int to match the enum's underlying type, which is int
        // here.
        if (Enum.IsDefined(typeof(ErrorsProf.ErrProfile), ecInt)) {
          ret = (ErrorsProf.ErrProfile)ecInt;
        } else {
          ret = base.ErrorCode;
        }
        return ret;
      }

      protected set {
        base.ErrorCode = value;
      }
    }

    public ErrorsProf() {
    }
    public ErrorsProf(Enum ErrorCode) : base(ErrorCode) { }
    /// <summary>
    /// Copies code and object info from a wrapper result so every call in the profile can return
    /// ErrorsProf without losing the device's error.
    /// </summary>
    public ErrorsProf(AlsaRel.ErrorsNovax errorsNovax)   {
      ErrorCode = errorsNovax.ErrorCode;
      LastObjectInfo = errorsNovax.LastObjectInfo;
    }


    //**************************************************

    /// <summary>
    /// Returns true, if the device returned the warning WRN_ranCorr
    /// - only valid if preceding function returned an error
    /// </summary>
    public bool IsWRN_ranCorr {
      get {
        // WRN_ranCorr means the dummy value was stored despite lying outside the sensor formula,
        // so callers may treat it as success.
        return ErrorCodeAsInt == (int)ErrorsProf.ErrProfile.WRN_ranCorr;
      }
    }

    /// <summary>
    /// is WRN_notSupported
    /// </summary>
    public bool IsNotSupported {
      get {
        return ErrorCodeAsInt == (int)ErrorsProf.ErrProfile.NotSupported;
      }
    }

    /// <summary>
    /// Returns true, if an the wrong password was given
    /// - only valid if preceding function returned an error
    /// </summary>
    public bool IsPswError {
      get {
        return ErrorCodeAsInt == (int)ErrorsProf.ErrProfile.Psw;
      }
    }


  };
}
