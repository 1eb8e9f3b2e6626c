/*
 * Tells the StriveEngine stream layer that each message starts with a 32-byte Datagram header
 * whose first four bytes hold the total length.
 */
using System;
using System.IO;
using StriveEngine.Core;

namespace ExcelPlus.Net
{
    public class DatagramContractHelper : IStreamContractHelper
    {
        public int MessageHeaderLength { get { return Datagram.Datagram_Length; } }

        public int ParseMessageBodyLength(byte[] datagram)
        {
            // The total includes the header, so 45 gives a 13-byte body.
            int totalLength = BitConverter.ToInt32(datagram, 0);
            if (totalLength < MessageHeaderLength)
            {
                throw new InvalidDataException("Datagram length is smaller than the header length.");
            }
            return totalLength - MessageHeaderLength;
        }
    }
}
