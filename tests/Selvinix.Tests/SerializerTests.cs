/*
 * Checks the binary serializer against small DTOs. It covers bit packing inside a segment, fixed
 * offsets with padding, list fields filled in place, and field ordering. GapDto and SegmentListDto
 * serve only as layouts to serialize, and NoteAttribute lets the attribute helper be tried on a
 * repeated attribute.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Selvinix.Core.Reflection;
using Selvinix.IO;
using Selvinix.IO.Serialization;
using Selvinix.TL50;
using Xunit;

namespace Selvinix.Tests
{
    /// <summary>
    /// AllowMultiple lets the same property carry the attribute twice, as First does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    internal sealed class NoteAttribute : Attribute
    {
    }

    /// <summary>A field placed after a gap, one placed after it, and room to spare.</summary>
    [FixedSize(6)]
    internal sealed class GapDto : BinaryDto
    {
        /// <summary>
        /// Serialized as 0,0,7,8,0,0: this field lands at byte 2 and Second directly after it, and
        /// FixedSize pads the rest up to six bytes.
        /// </summary>
        [BinaryField(0, 2)]
        [Note, Note]
        internal byte First { get; set; } = 7;

        [BinaryField(1)]
        internal byte Second { get; set; } = 8;
    }

    /// <summary>A list of segments that starts out null.</summary>
    internal sealed class SegmentListDto : BinaryDto
    {
        /// <summary>
        /// Three items of three bytes each; left null, so deserializing must create the list.
        /// </summary>
        [BinaryField(0, 0, 3)]
        internal List<SegmentSettingsDto> Segments { get; set; }
    }

    /// <summary>The serializer's bit order, field layout and the offsets of list items.</summary>
    public class SerializerTests
    {
        [Fact]
        public void ASegmentPacksItsFirstFieldIntoTheLowestBits()
        {
            var segment = new SegmentSettingsDto
            {
                Color1 = Color.Red, Intensity1 = Intensity.High, Animation = SegmentAnimation.Steady,
                Speed = Speed.Standard, Pattern = FlashPattern.Normal, Color2 = Color.Blue,
                Intensity2 = Intensity.Low, Direction = RotationalDirection.CLockwise,
            };
            var serializer = new BinarySerializer(ByteOrder.LittleEndian);

            segment.Serialize(serializer);

            // Red in the lowest bits of the first byte gives 0x01; the other fields fill the
            // higher bits and the following bytes.
            Assert.Equal(new byte[] { 0x01, 0x01, 0x99 }, serializer.Data.ToArray());
        }

        [Fact]
        public void ListItemsKeepTheirPlaceWhenDeserializedAgain()
        {
            var bytes = new byte[31];
            // Offset 9 is the fourth three-byte segment, index 3.
            bytes[9] = 0x19;
            var dto = new ProcessDataAdvancedDto();

            // Deserializing twice into the same object must overwrite the items in place, not
            // append or shift them; the byte-for-byte round trip below proves it.
            for (var i = 0; i < 2; i++)
            {
                dto.Deserialize(new BinarySerializer(bytes, ByteOrder.LittleEndian));
            }
            var serializer = new BinarySerializer(ByteOrder.LittleEndian);
            dto.Serialize(serializer);

            Assert.Equal(Color.Blue, dto.LightSegments[3].Color1);
            Assert.Equal(bytes, serializer.Data.ToArray());
        }

        [Fact]
        public void ADtoListThatHeldNoItemsReadsEachItemInItsPlace()
        {
            var dto = new SegmentListDto();

            // Each three-byte group becomes one segment, with its first byte giving Color1: 1, 9
            // and 4 read as Red, Blue and Yellow.
            dto.Deserialize(new BinarySerializer(new byte[] { 1, 0, 0, 9, 0, 0, 4, 0, 0 }, ByteOrder.LittleEndian));

            Assert.Equal(new[] { Color.Red, Color.Blue, Color.Yellow }, dto.Segments.ConvertAll(s => s.Color1));
        }

        [Fact]
        public void AFieldAfterAGapFollowsItAndAFixedSizeIsPadded()
        {
            var serializer = new BinarySerializer(ByteOrder.LittleEndian);

            new GapDto().Serialize(serializer);

            Assert.Equal(new byte[] { 0, 0, 7, 8, 0, 0 }, serializer.Data.ToArray());
            Assert.True(typeof(GapDto).GetProperty("First", BindingFlags.Instance | BindingFlags.NonPublic)!.HasAttribute<NoteAttribute>());
        }

        [Fact]
        public void BitFieldsLessThanAByteApartSortByOffset()
        {
            var fields = new SegmentSettingsDto().Fields;

            Assert.True(fields[0].CompareTo(fields[1]) < 0);
            Assert.True(fields[1].CompareTo(fields[0]) > 0);
        }

        [Fact]
        public void SignedBytesAndReversedBitsReadBack()
        {
            // 0xFE read as a signed byte is -2 in two's complement.
            Assert.Equal((sbyte)-2, new BinarySerializer(new byte[] { 0xFE }, ByteOrder.LittleEndian).GetValue(typeof(sbyte)));

            var bits = new Bits(4, 0b0001);
            // Reversing four bits turns 0001 into 1000 and keeps the bit count at 4.
            bits.ReverseBitOrder();
            Assert.Equal(0b1000UL, bits.Value);
            Assert.Equal(4, bits.NumCurrentBits);
        }
    }
}
