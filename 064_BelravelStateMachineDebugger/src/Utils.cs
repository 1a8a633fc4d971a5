/*
 * Provides static helpers that read and write the raw bytes of live items. Values travel big
 * endian, so readers reverse bytes when the server is little endian, and the swizzle flag makes
 * the 16-bit helpers do the same. The breakpoint table is packed as a 16-bit count followed by
 * four bytes per slot. GetNamedChild is the name lookup the jobs use to find groups.
 */
using System;
using Belravel.Live.Client;

namespace Belravel.StateMachine.Debugger
{
  public class Utils
  {
    public static UInt32 GetUInt( ILiveItem item )
    {
      byte[] data = new byte[4];
      item.ReceiveData( 0, data, 4 );
      if( item.Connection.ConnectionInfo.ServerEndian == Endian.kLittleEndian )
      {
        System.Array.Reverse( data ); //reverse it because our pipes are big endian
      }

      // For example, {0,0,0,5} received from a little-endian server becomes {5,0,0,0}, which reads
      // as 5 on a little-endian host.
      return BitConverter.ToUInt32( data, 0 );
    }
    
    
    public static UInt16[] GetUInt16Array( ILiveItem item, int count )
    {
      byte[] data = new byte[Math.Max( count, 0 ) * 2];
      UInt16[] list = new UInt16[Math.Max( count, 0 )];

      item.ReceiveData( 0, data, count * 2 );
      for( int i = 0; i < count; ++i )
      {
        if( item.Connection.ConnectionInfo.ServerEndian == Endian.kLittleEndian )
        {
          System.Array.Reverse( data, i * 2, 2 ); //reverse it because our pipes are big endian
        }

        list[i] = BitConverter.ToUInt16( data, i * 2 );
      }
      return list;
    }

    /// <summary>
    /// Reads the two bytes at index. With swizzle, {0x01,0x02} becomes 0x0102 on a little-endian
    /// host; without it, the result is 0x0201.
    /// </summary>
    public static UInt16 GetUint16( byte[] data, int index, bool swizzle )
    {
      byte[] val = new byte[2];
      val[0] = data[index];
      val[1] = data[index + 1];
      if( swizzle )
      {
        Array.Reverse( val );
      }

      return BitConverter.ToUInt16( val, 0 );
    }
    
    public static void SetUint16( byte[] data, int index, UInt16 val, bool swizzle )
    {
      byte[] newVal = BitConverter.GetBytes( val );
      if( swizzle )
      {
        Array.Reverse( newVal );
      }
      Array.Copy( newVal, 0, data, index, 2 );
    }

    public static BreakpointData GetBreakpointDataFromByteArray( byte[] data, bool swizzle )
    {
      BreakpointData breakpointData = new BreakpointData();
      // Walks the same layout the writer produces: the count at offset 0, then each of the
      // MaxBreakpoints slots at 2 + 4i. Every slot is read whatever the count says.
      breakpointData.count = Utils.GetUint16( data, 0, swizzle );
      int index = 2;
      for( int i = 0; i < StateMachineDebugger.MaxBreakpoints; ++i )
      {
        breakpointData.breakpoints[i].m_targetIndex = Utils.GetUint16( data, index, swizzle );
        index += 2;
        
        breakpointData.breakpoints[i].m_targetType = data[index];
        index += 1;
        
        breakpointData.breakpoints[i].m_actionType = data[index];
        index += 1;        
      }
      return breakpointData;
    }
    
    public static byte[] GetByteArrayFromBreakpointData( BreakpointData data, bool swizzle )
    {
      // The size is fixed at 2 + 4 × MaxBreakpoints; a three-slot table would take 14 bytes, with
      // slot 1 starting at offset 6.
      byte[] byteArray = new Byte[2 + (StateMachineDebugger.MaxBreakpoints * 4)];
      int index = 0;
      Utils.SetUint16( byteArray, index, (UInt16)data.count, swizzle );
      index += 2;
      for( int i = 0; i < StateMachineDebugger.MaxBreakpoints; ++i )
      {
        Utils.SetUint16( byteArray, index, data.breakpoints[i].m_targetIndex, swizzle );
        index += 2;
        byteArray[index] = data.breakpoints[i].m_targetType;
        index += 1;
        byteArray[index] = data.breakpoints[i].m_actionType;
        index += 1;
      }
      
      return byteArray;
    }


    public static byte[] GetData( ILiveItem item, int size )
    {
      byte[] data = new byte[size];
      item.ReceiveData( 0, data, size );      
      return data;
    }

    //DefinitionSignature starts with a timestamp followed by the GUID.  Calling this method returns the GUID
    public static byte[] GetGuid( ILiveItem item )
    {
      // Reads all 20 bytes (4 of timestamp plus 16 of GUID) and keeps bytes 4 to 19; GetTimestamp
      // repeats the same read and keeps bytes 0 to 3.
      byte[] buffer = new byte[20];
      item.ReceiveData( 0, buffer, 20 );
      byte[] retVal = new byte[16];
      Array.Copy( buffer, 4, retVal, 0, 16 );
      return retVal;
    }

    //returns just the timestamp arbitrary data
    public static byte[] GetTimestamp( ILiveItem item )
    {
      byte[] buffer = new byte[20];
      item.ReceiveData( 0, buffer, 20 );
      byte[] retVal = new byte[4];
      Array.Copy( buffer, 0, retVal, 0, 4 );
      return retVal;
    }

    public static bool CompareGuids( byte[] guid1, byte[] guid2 )
    {
      // Both arrays need at least 16 bytes; the comparison stops at the first differing byte.
      for( int count = 0; count < 16; ++count )
      {
        if( guid1[count] != guid2[count] )
        {
          return false;
        }
      }
      return true;
    }
    
    public static ILiveNode GetNamedChild( ILiveGroup root, string childName )
    {
      // Returns the first child with exactly that name, or null when root is null or nothing
      // matches; each call fetches the children again.
      ILiveNode ret = null;      
      if( root != null )
      {
        foreach( ILiveNode child in root.GetChildren() )
        {
          if( child.Name == childName )
          {
            ret = child;
            break;
          }
        }
      }
      
      return ret;
    }
 }
}
