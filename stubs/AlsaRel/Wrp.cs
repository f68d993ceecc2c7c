// Stand-in for the maker's AlsaRel class library, which can't be had here: only what zaldaVia calls.
namespace AlsaRel {
  using System;

  /// <summary>link address of a device on the bus</summary>
  public enum DeviceAddress : byte {
  }

  /// <summary>three timing values of the bus</summary>
  public class TimingT {
    public TimingT(int value1, int value2, int value3) {
      Values = new[] { value1, value2, value3 };
    }

    public int[] Values { get; private set; }
  }

  /// <summary>
  /// talks to one device: requests read from it, commands write to it;
  /// the device is the in-memory Sensor
  /// </summary>
  public class Wrp {
    public Wrp() {
    }

    public int BaudRate { get; set; }
    public bool TwoStopBit { get; set; }
    public bool NovaxB { get; set; }

    /// <summary>the device on the bus; without one, every call answers ErrProt.NoDevice</summary>
    public SensorStandIn Sensor { get; set; }

    /// <summary>the in-memory sensor answers at once, so there is no timeout to set</summary>
    public void SetTimeouts(int timeout) {
    }

    /// <summary>reads the device's 16-byte GUID with a request on opcode 1, index 0</summary>
    public ErrorsNovax GetDevGuid(ref Guid guid) {
      byte[] reply;
      ErrorsNovax ec = SendRequest(1, 0, null, out reply, 16);
      if (ec.IsOk) {
        guid = new Guid(reply);
      }
      return ec;
    }

    public ErrorsNovax SendRequest(int opcode, int index, byte[] data, out byte[] reply, int length) {
      return Transfer(false, opcode, index, data, out reply, length);
    }

    public ErrorsNovax SendCommand(int opcode, int index, byte[] data, out byte[] reply, int length) {
      return Transfer(true, opcode, index, data, out reply, length);
    }

    /// <param name="length">positive: exactly that many reply bytes; negative: at most that many; zero: none, a reply is dropped</param>
    /// <returns>a status other than 0 from the device as that code, with the reply handed on</returns>
    ErrorsNovax Transfer(bool command, int opcode, int index, byte[] data, out byte[] reply, int length) {
      reply = new byte[0];
      if (Sensor == null) {
        return new ErrorsNovax(ErrorsNovax.ErrProt.NoDevice);
      }
      byte[] answer;
      int status = Sensor.Answer(command, opcode, index, data, out answer);
      if (length != 0) {
        if (status == 0 && (length > 0 ? answer.Length != length : answer.Length > -length)) {
          return new ErrorsNovax(ErrorsNovax.ErrProt.ReplyLength);
        }
        reply = answer;
      }
      return status == 0 ? new ErrorsNovax() : new ErrorsNovax((ErrorsNovax.ErrProt)status);
    }
  }
}
