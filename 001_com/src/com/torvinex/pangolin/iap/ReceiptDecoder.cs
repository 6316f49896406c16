/*
 * Decodes a base64 receipt into a list of IapReceipt records by reading ASN.1 BER-encoded data.
 * Decode unwraps the PKCS#7 container through ExtractPkcs7Payload and reads the payload as a
 * sequence of attributes. Each attribute of type 17 becomes one receipt, built by reading that
 * attribute's own nested attribute set. ReadElement is the single parser underneath: it reads an
 * identifier, a definite length and a body. It keeps constructed and unknown bodies as raw bytes,
 * so callers can parse their children later with ReadElement or GetSubstream. Malformed input
 * surfaces as exceptions, and nothing in this class catches them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using JsonFx.Json;

namespace com.torvinex.pangolin.iap
{
    public class ReceiptDecoder
    {
        /// <summary>
        /// The two high bits of an identifier byte, as ReadIdentifier splits them out.
        /// </summary>
        internal enum IdentifierClass
        {
            Universal = 0,
            Application = 1,
            ContextSpecific = 2,
            Private = 3
        }

        /// <summary>
        /// A field that Decode does not set keeps its default: zero for the integers and null for
        /// the strings and dates.
        /// </summary>
        public class IapReceipt
        {
            public Int32 quantity;
            public String productId;
            public String transactionId;
            public String originalTransactionId;
            public DateTime? purchaseDate;
            public DateTime? originalPurchaseDate;
            public DateTime? expiresDate;
            public DateTime? cancellationDate;
            public Int32 webOrderLineItemId;


            public override string ToString()
            {
                return "[IapReceipt" +
                        "\n\tquantity=" + quantity +
                        "\n\tproductId=" + productId +
                        "\n\ttransactionId=" + transactionId +
                        "\n\toriginalTransactionId=" + originalTransactionId +
                        "\n\tpurchaseDate=" + purchaseDate +
                        "\n\toriginalPurchaseDate=" + originalPurchaseDate +
                        "\n\texpiresDate=" + expiresDate +
                        "\n\tcancellationDate=" + cancellationDate +
                        "\n\twebOrderLineItemId=" + webOrderLineItemId +
                        "]";
            }
        }

        /// <summary>
        /// One decoded element. value holds an IConvertible for tag 2, a string for tags 12 and 22,
        /// and the raw body bytes for every other tag.
        /// </summary>
        internal struct Element
        {
            internal IdentifierClass @class;
            internal bool constructed;
            internal int tag;
            /// <summary>
            /// -1 marks indefinite length, which ReadElement rejects before it reads any body.
            /// </summary>
            internal int length;
            public object value;

            public override string ToString()
            {
                return "[Identifier " +
                        @class +
                        " " +
                        (!constructed ? "Primitive" : "Constructed") +
                        " tag=" +
                        tag +
                        (length != -1 ? (" length=" + length) : " indefinite length") +
                        " value=" +
                        value +
                        "]";
            }

            /// <summary>
            /// Returns the value as a byte array, ready for consumption by ReadElement.  
            /// Do not use if this element is a primitive type.
            /// </summary>
            public MemoryStream GetSubstream() { return new MemoryStream((byte[])value); }
        };

        /// <summary>
        /// Three elements in order: type, version and value. The value's bytes hold a further
        /// encoded element, which AsString and AsDate parse.
        /// </summary>
        internal struct ReceiptAttribute
        {
            internal Element type;
            internal Element version;
            internal Element value;

            public Int32 AsInteger() {
                var intValue = value.value as IConvertible;
                if (intValue != null) {
                    intValue = ReadInteger((byte[])value.value, true);
                }
                return Convert.ToInt32(intValue);
            }
            /// <summary>
            /// Returns null when the inner element is neither tag 12 nor tag 22, since only those
            /// two tags produce a string.
            /// </summary>
            public string AsString() {
                var element = ReadElement((byte[])value.value);
                return element.value as string;
            }
            /// <summary>
            /// An empty or non-string inner element gives null. DateTime.Parse throws
            /// FormatException for text it cannot read, and AssumeUniversal treats a string that
            /// has no zone as UTC.
            /// </summary>
            public DateTime? AsDate() {
                var element = ReadElement((byte[])value.value);
                var dateString = element.value as string;
                if (string.IsNullOrEmpty(dateString)) {
                    return null;
                }
                return DateTime.Parse(dateString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
            }
        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException on invalid base64. Only top-level
        /// attributes of type 17 produce receipts, in input order. Inside each one, the switch
        /// copies known type numbers into fields and ignores the rest, and a later duplicate of a
        /// type overwrites the earlier value.
        /// </summary>
        public static List<IapReceipt> Decode(string base64)
        {
            byte[] data = Convert.FromBase64String(base64);
            byte[] payload = ExtractPkcs7Payload(data);
            var attrs = ReadAttributes(ReadElement(payload));

            var receipts = new List<IapReceipt>();
            foreach (var attr in attrs) {
                if (Convert.ToInt32(attr.type.value) == 17) {
                   
                    var receipt = new IapReceipt();
                    // The attribute's value bytes are themselves one encoded element, and its body
                    // is the nested attribute list.
                    var receiptElement = ReadElement((byte[])attr.value.value);
                    var inAppAttrs = ReadAttributes(receiptElement);

                    foreach (var inAppAttr in inAppAttrs) {
                        switch (Convert.ToInt32(inAppAttr.type.value)) {
                        case 1701: receipt.quantity = inAppAttr.AsInteger(); break;
                        case 1702: receipt.productId = inAppAttr.AsString(); break;
                        case 1703: receipt.transactionId = inAppAttr.AsString(); break;
                        case 1704: receipt.purchaseDate = inAppAttr.AsDate(); break;
                        case 1705: receipt.originalTransactionId = inAppAttr.AsString(); break;
                        case 1706: receipt.originalPurchaseDate = inAppAttr.AsDate(); break;
                        case 1708: receipt.expiresDate = inAppAttr.AsDate(); break;
                        case 1711: receipt.webOrderLineItemId = inAppAttr.AsInteger(); break;
                        case 1712: receipt.cancellationDate = inAppAttr.AsDate(); break;
                        default: break;
                        }
                    }
                    receipts.Add(receipt);
                }
            }
            return receipts;
        }

        /// <summary>
        /// Walks the container by position alone, without checking tags. It takes the second child
        /// of the outer element and descends into the first element inside it, then takes that
        /// element's third child. From there it takes the second child and returns the value of the
        /// first element within it; that value must be bytes or the cast throws.
        /// </summary>
        private static byte[] ExtractPkcs7Payload(byte[] bytes)
        {
            using (var dataStream = new MemoryStream((byte[])ReadElement(bytes).value))
            {
                var sequence = ReadElement(dataStream);
                var contentInfoBytes = (byte[])(ReadElement(dataStream).value);
                using (var contentInfo = ReadElement(contentInfoBytes).GetSubstream())
                {
                    // contentType is reassigned only to move the stream past elements that are not
                    // used.
                    var contentType = ReadElement(contentInfo);
                    contentType = ReadElement(contentInfo);
                    var content = ReadElement(contentInfo);
                    using (var octetStringStream = content.GetSubstream())
                    {
                        contentType = ReadElement(octetStringStream);
                        var octetString = ReadElement(octetStringStream);
                        using (var dataStream2 = octetString.GetSubstream())
                        {
                            // The result overwrites the parameter, and the using blocks dispose
                            // each intermediate stream before the bytes are returned.
                            bytes = (byte[])ReadElement(dataStream2).value;
                        }
                    }
                }
            }
            return bytes;
        }

        /// <summary>
        /// Reads consecutive child elements from the element's body until the stream ends, and each
        /// child's body becomes one ReceiptAttribute. An empty body yields an empty list.
        /// </summary>
        private static List<ReceiptAttribute> ReadAttributes(Element receiptsElement)
        {
            var attributes = new List<ReceiptAttribute>();

            using (var dataStream = new MemoryStream((byte[])receiptsElement.value))
            {
                while (dataStream.Position < dataStream.Length)
                {
                    attributes.Add(ReadReceiptAttribute((byte[])ReadElement(dataStream).value));
                }
            }
            return attributes;
        }

        /// <summary>
        /// Reads three elements in order; any bytes after the third element are ignored.
        /// </summary>
        private static ReceiptAttribute ReadReceiptAttribute(byte[] data)
        {
            var attribute = new ReceiptAttribute();

            using (var stream = new MemoryStream(data))
            {
                attribute.type = ReadElement(stream);
                attribute.version = ReadElement(stream);
                attribute.value = ReadElement(stream);
            }
            return attribute;
        }

        /// <summary>
        /// Turns the -1 end-of-stream result into an exception, so length decoding never treats a
        /// missing byte as a value.
        /// </summary>
        private static int ReadOrDie(MemoryStream stream)
        {
            int b = stream.ReadByte();
            if (b == -1)
            {
                throw new InvalidOperationException(
                        "End of stream reached");
            }
            return b;
        }

        /// <summary>
        /// Parses only the first element in the array; trailing bytes are ignored.
        /// </summary>
        private static Element ReadElement(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes, false))
            {
                return ReadElement(stream);
            }
        }

        /// <summary>
        /// Reads the identifier, then the length, then up to length body bytes. This leaves the
        /// stream positioned after the element, which lets callers read sibling elements in a loop.
        /// </summary>
        private static Element ReadElement(MemoryStream stream)
        {
            var element = new Element();
            ReadIdentifier(stream, ref element);
            element.length = ReadLength(stream);
            if (element.length == -1)
            {
                throw new InvalidOperationException("Unsupported indefinite length");
            }

            // The switch looks only at the tag number, not at the class or the constructed flag.
            switch (element.tag)
            {
            // Tag 2 is an integer, decoded as signed.
            case 2:
                element.value = ReadInteger(stream, element.length, true);
                break;
            case 4:
                var bytes = new byte[element.length];
                stream.Read(bytes, 0, element.length);
                element.value = bytes;
                break;
            // Sequence and set bodies (tags 16 and 17) are kept raw, so their children can be
            // parsed later.
            case 16:
            case 17:
                var bytes2 = new byte[element.length];
                stream.Read(bytes2, 0, element.length);
                element.value = bytes2;
                break;
            // Tag 12 is decoded as UTF-8 and tag 22 as ASCII.
            case 12:
                var bytes5 = new byte[element.length];
                stream.Read(bytes5, 0, element.length);
                element.value = Encoding.UTF8.GetString(bytes5);
                break;
            case 22:
                var bytes3 = new byte[element.length];
                stream.Read(bytes3, 0, element.length);
                element.value = Encoding.ASCII.GetString(bytes3);
                break;
            // Unknown tags, including context-specific ones, are logged and kept as raw bytes, so
            // parsing can continue past them.
            default:
                Console.WriteLine("Tag type " + element.tag + " not supported, consuming " + element.length + " bytes");
                var bytes4 = new byte[element.length];
                stream.Read(bytes4, 0, element.length);
                element.value = bytes4;
                break;
            }

            return element;
        }

        private static IConvertible ReadInteger(MemoryStream stream, int elementLength, bool signed)
        {
            var bytes = new byte[elementLength];
            stream.Read(bytes, 0, elementLength);
            return ReadInteger(bytes, signed);
        }

        /// <summary>
        /// Decodes a big-endian two's-complement integer. Example: bytes FF 7F accumulate to 65407;
        /// with a sign bit of 0x8000, (65407 ^ 0x8000) - 0x8000 = -129. A single byte takes the
        /// sbyte shortcut instead, so 0xFF gives -1 as an int, while longer inputs return a long.
        /// More than eight bytes throw.
        /// </summary>
        private static IConvertible ReadInteger(byte[] value, bool signed)
        {
            int length = value.Length;

            if (length == 1)
            {
                // One byte
                return (int)(sbyte)value[0];
            }
            else if (length > 8)
            {
                throw new InvalidOperationException(
                        "Integer too big, " + length + " bytes");
            }

            // big-endian
            long retVal = 0;
            for (int i = 0; i < length; i++)
            {
                // Each step shifts the total left one byte and adds the next, most significant
                // first, so 01 00 gives 256.
                retVal = (retVal << 8) + value[i];
            }

            // sign extend
            if (signed)
            {
                int shift = length << 3;
                long signBit = 1L << (shift - 1);
                retVal = (retVal ^ signBit) - signBit;
            }
            return retVal;
        }

        /// <summary>
        /// Bits 7-6 give the class, bit 5 the constructed flag and bits 4-0 the tag, so 0x30 reads
        /// as Universal, constructed, tag 16. A low-bits value of 31 switches to the multi-byte
        /// form: each following byte adds seven bits, and a set high bit means another byte
        /// follows. For example, 1F 8D 25 gives (13 &lt;&lt; 7) | 37 = 1701.
        /// </summary>
        private static void ReadIdentifier(MemoryStream stream, ref Element element)
        {
            int b = stream.ReadByte();
            element.@class = (IdentifierClass)((b >> 6) & 3);
            element.constructed = ((b >> 5) & 1) == 1;
            element.tag = b & 31;
            if (element.tag == 31)
            {
                element.tag = 0;
                bool more = true;
                while (more)
                {
                    b = stream.ReadByte();
                    element.tag = (element.tag << 7) | (b & 127);
                    more = ((b >> 7) & 1) == 1;
                }
            }
        }

        /// <summary>
        /// In the short form, a first byte below 128 is the length itself. In the long form, 0x81
        /// to 0xFE give the count of big-endian length bytes that follow, so 82 01 00 means 256.
        /// 0x80 returns -1 for indefinite length, and 0xFF throws.
        /// </summary>
        private static int ReadLength(MemoryStream stream)
        {
            int length = ReadOrDie(stream);
            if (length >= 0 && length < 128)
            {
                return length;
            }
            else if (length > 128 && length < 255)
            {
                int bytes = length & 127;
                length = 0;
                for (int i = 0; i < bytes; i++)
                {
                    length = (length << 8) + ReadOrDie(stream);
                }
            }
            else if (length == 128)
            {
                length = -1; // indefinite length
            }
            else
            {
                throw new InvalidOperationException(
                        "Can't happen");
            }
            return length;
        }
    }
}
