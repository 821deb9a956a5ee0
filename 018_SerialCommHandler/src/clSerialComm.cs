/*
 * Declares shared definitions for serial communication: a parameterless port-closed delegate,
 * packet layout constants, packet status and error codes, protocol choices, control bytes, and a
 * settings class for deliberately corrupting sent bytes.
 */
using System;
using System.IO.Ports;
using StringMethods;
using Utilities;

namespace SerialCommHandler
{
    /// <summary>
    /// Delegate declaration.
    /// </summary>
    public delegate void PortClosedHandler();
    /// <summary>
    /// PacketDescr
    /// </summary>
    public enum ePacketDescr : int { MAXCONTENTSIZE=255, CONTENTSTARTBYTE=3, OVERHEAD=5 }
    /// <summary>
    /// PacketStatus
    /// </summary>
    public enum ePacketStatus : int { OK=0x80, ERR_CHKSUM=0x81, ERR_LENGTH=0x82, ERR_STARTCHAR=0x83, ERR_ENDCHAR=0x84 }
    public enum eProtocol : int { BINARY, TEXT_LF, VSSP1,
        /// <summary>
        /// Aliases share the underlying value, so Simple equals BINARY (0) and
        /// WrapStarControllerCommands equals VSSP1 (2).
        /// </summary>
        Binary = BINARY, Simple = BINARY, terminated = TEXT_LF, Protocol = VSSP1, SerialIoProtocol = VSSP1, WrapStarControllerCommands = VSSP1 }
    /// <summary>
    /// PKTEND and LF are both 0x0a, so they compare equal.
    /// </summary>
    public enum eControlChar : byte { ACK=0x80, NAK0=0x81, NAK1=0x82, PKTSTRT=0x83, PKTEND=0x0a, LF=0x0a }
    public enum eCommError : int { 
        NO_ERROR = 0, 
        TOO_MANY_RETRIES = 1, 
        UNKNOWN_PROTOCOL = 2, 
        TIMEOUT_WAITING_FOR_ACK = 3, 
        TIMEOUT = 4, 
        UNKNOWN_RESPONSE = 5, 
        NO_PACKET_START = 6, 
        CHECKSUM_ERROR = 7, 
        WRONG_LENGTH = 8, 
        WRONG_STARTCHAR = 9, 
        WRONG_ENDCHAR = 10, 
        PORT_CLOSED = 11,
        /// <summary>
        /// none aliases NO_ERROR, so both are 0.
        /// </summary>
        none = NO_ERROR
    };
    /// <summary>
    /// Fault injection: when InduceSendErrors is set, one sent byte is corrupted every
    /// MinCorruptSendByteInterval..MaxCorruptByteInterval bytes.
    /// </summary>
    public class TestParamStruct
    {
        /// <summary>
        /// Defaults to false, so no corruption happens unless this is set.
        /// </summary>
        public bool InduceSendErrors;
        public int MinCorruptSendByteInterval;
        public int MaxCorruptByteInterval;
    }
}
