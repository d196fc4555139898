using Selvinix.IO;
using Selvinix.IO.Serialization;
using Selvinix.TL50;
using Xunit;

namespace Selvinix.Tests
{
    /// <summary>The serializer's bit order and the offsets of list items.</summary>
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

            Assert.Equal(new byte[] { 0x01, 0x01, 0x99 }, serializer.Data.ToArray());
        }

        [Fact]
        public void ListItemsKeepTheirPlaceWhenDeserializedAgain()
        {
            var bytes = new byte[31];
            bytes[9] = 0x19;
            var dto = new ProcessDataAdvancedDto();

            for (var i = 0; i < 2; i++)
            {
                dto.Deserialize(new BinarySerializer(bytes, ByteOrder.LittleEndian));
            }
            var serializer = new BinarySerializer(ByteOrder.LittleEndian);
            dto.Serialize(serializer);

            Assert.Equal(Color.Blue, dto.LightSegments[3].Color1);
            Assert.Equal(bytes, serializer.Data.ToArray());
        }
    }
}
