/*
 * Tests the Vts extensions on SerializationInfo, which write and read fields marked with Ser
 * through ISerializable. A class and a struct are each round-tripped through BinaryFormatter. Each
 * type writes with SerializeVts and a version number, and reads back in its serialization
 * constructor with DeserializeVts. The last test fills a SerializationInfo by hand to check
 * defaults.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TordaNex.Utilities.Serialization.Binary;
using Xunit;

namespace TordaNex.Tests.Serialization
{
    public class VtsSerializationTests
    {
        [Serializable]
        public class Job : ISerializable
        {
            [Ser(1)] public string Name;
            /// <summary>
            /// The second Ser argument is the value used when the field is absent from the stream.
            /// </summary>
            [Ser(2, 7)] public int Copies;
            /// <summary>
            /// NoSer fields are not written, so they come back null.
            /// </summary>
            [NoSer] public string Cache;

            public Job() { }

            protected Job(SerializationInfo info, StreamingContext context) => info.DeserializeVts(context, this);

            public void GetObjectData(SerializationInfo info, StreamingContext context) => info.SerializeVts(context, this, 1);
        }

        [Serializable]
        public struct Point2 : ISerializable
        {
            [Ser(1)] public int X;
            [Ser(2)] public int Y;

            private Point2(SerializationInfo info, StreamingContext context)
            {
                // C# requires every struct field to be assigned before this is passed by ref, so
                // both are zeroed first.
                X = Y = 0;
                info.DeserializeVts(context, ref this);
            }

            public void GetObjectData(SerializationInfo info, StreamingContext context) => info.SerializeVts(context, this, 1);
        }

        private static T RoundTrip<T>(T value)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                // Rewinds the stream so reading starts at its first byte.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void ClassRoundTripKeepsSerFieldsAndDropsNoSerFields()
        {
            var copy = RoundTrip(new Job { Name = "order", Copies = 3, Cache = "x" });

            Assert.Equal("order", copy.Name);
            Assert.Equal(3, copy.Copies);
            Assert.Null(copy.Cache);
        }

        [Fact]
        public void StructRoundTripWritesTheFieldsBackThroughRef()
        {
            var copy = RoundTrip(new Point2 { X = 4, Y = -9 });

            Assert.Equal(4, copy.X);
            Assert.Equal(-9, copy.Y);
        }

        [Fact]
        public void AFieldMissingFromTheStreamTakesItsSerDefault()
        {
            var info = new SerializationInfo(typeof(Job), new FormatterConverter());
            // Holds only a version entry and the entry named 1, as a stream without field 2 would.
            // That is why Copies takes its Ser default of 7.
            info.AddValue("version", 1);
            info.AddValue("1", "old");
            var job = new Job();

            info.DeserializeVts(new StreamingContext(), job);

            Assert.Equal("old", job.Name);
            Assert.Equal(7, job.Copies);
        }
    }
}
