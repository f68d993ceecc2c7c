// Stand-in for the sensor on the bus, a device that is not rebuilt: it answers from what it holds in memory.
namespace AlsaRel {
  using System.Collections.Generic;

  /// <summary>
  /// a sensor in memory, handed to Wrp.Sensor: a request answers the bytes held under its (opcode, index),
  /// a command stores its data there and answers it back; a reply set for an (opcode, index) answers in place of both
  /// </summary>
  public class SensorStandIn {
    /// <summary>the status for an (opcode, index) that holds nothing: not supported</summary>
    public const int NotSupported = 0x1A;

    readonly Dictionary<(int, int), byte[]> held = new Dictionary<(int, int), byte[]>();
    readonly Dictionary<(int, int), (int, byte[])> replies = new Dictionary<(int, int), (int, byte[])>();

    /// <summary>holds data under (opcode, index), for the requests to answer</summary>
    public void Load(int opcode, int index, byte[] data) {
      held[(opcode, index)] = data;
    }

    /// <summary>what is held under (opcode, index), loaded or stored by a command; null if nothing</summary>
    public byte[] Stored(int opcode, int index) {
      byte[] data;
      held.TryGetValue((opcode, index), out data);
      return data;
    }

    /// <summary>answers status and reply for (opcode, index) from now on, e.g. a device error</summary>
    public void SetReply(int opcode, int index, int status, byte[] reply) {
      replies[(opcode, index)] = (status, reply ?? new byte[0]);
    }

    /// <returns>the status, 0 if all is well</returns>
    internal int Answer(bool command, int opcode, int index, byte[] data, out byte[] reply) {
      (int status, byte[] reply) set;
      if (replies.TryGetValue((opcode, index), out set)) {
        reply = set.reply;
        return set.status;
      }
      if (command) {
        held[(opcode, index)] = data ?? new byte[0];
      }
      if (held.TryGetValue((opcode, index), out reply)) {
        return 0;
      }
      reply = new byte[0];
      return NotSupported;
    }
  }
}
