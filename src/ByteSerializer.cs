using UnityEngine;
using System.Runtime.InteropServices;

public class ByteSerializer {

  /// <summary>
  /// Copies a marshalable object into a flat byte array.
  /// </summary>
  public static byte[] Serialize(object obj)
  {
    // Size comes from the marshalled layout of the object, not its managed size.
    int size = Marshal.SizeOf(obj);
    byte[] bytes = new byte[size];
    // The buffer is pinned so the garbage collector cannot move it while native code writes
    // through its address.
    GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
    Marshal.StructureToPtr(obj, handle.AddrOfPinnedObject(), false);
    handle.Free();
    return bytes;
  }
  
  
  /// <summary>
  /// Rebuilds a marshalable object of type T from a byte array.
  /// </summary>
  public static T Deserialize<T>(byte[] bytearray)
  {
    int size = Marshal.SizeOf(typeof(T));
    byte[] bytes = new byte[size];
    GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
    // bytearray must hold at least SizeOf(T) bytes; only that many are read and any extra is
    // ignored.
    Marshal.Copy(bytearray, 0, handle.AddrOfPinnedObject(), size);
    T result = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
    handle.Free();
    return result;
  }
}
