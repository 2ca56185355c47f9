/*
 * Round-trips ScriptableObject save types through the RENNOTIA JSON serializer, using memory
 * streams and strings. One test checks Unity vectors and a quaternion, with an int after them to
 * show the reader stays aligned. Another checks that an array of an abstract save type comes back
 * as each concrete subtype. It also checks that a member equal to its DefaultValue is left out of
 * the text and restored on read. A third writes a full holder and reads only its name and time
 * into a plain class, keeping the DateTime kind.
 */
using System;
using System.ComponentModel;
using System.IO;
using UnityEngine;
using Xunit;
using JsonSerializer = RENNOTIA.Json.JsonSerializer;

namespace Nullpoint.Tests
{
    // Save-like assets as the game's saves are built: ScriptableObjects with Unity vectors,
    // DefaultValue members and arrays of an abstract save type.
    public class PlacedSave : ScriptableObject
    {
        public Vector3 Position;
        public Vector2 Offset;
        public Vector4 Tint;
        public Quaternion Rotation;
        /// <summary>
        /// Sits after every vector member, so a wrong read of any vector would show up here.
        /// </summary>
        public int Level;
    }

    /// <summary>
    /// Has no members of its own; only the element's concrete type tells the reader which fields
    /// follow.
    /// </summary>
    public abstract class PartSave : ScriptableObject { }

    public class HealthPartSave : PartSave
    {
        /// <summary>
        /// The test sets this to exactly 20, so the member is left out of the written text.
        /// </summary>
        [DefaultValue(20f)] public float MaxHealth;
        /// <summary>
        /// The test sets this to 4, which differs from -1, so it is written and read back.
        /// </summary>
        [DefaultValue(-1)] public int Target;
    }

    public class LabelPartSave : PartSave
    {
        public string Label;
    }

    public class HolderSave : ScriptableObject
    {
        public string GameName;
        public DateTime LastSaved;
        /// <summary>
        /// The test sets this non-null, so the array is written.
        /// </summary>
        [DefaultValue(null)] public PartSave[] Parts;
    }

    /// <summary>Plain header read from a full save, as ThinGameSave is.</summary>
    public class ThinHolder
    {
        public string GameName;
        public DateTime LastSaved;
    }

    public class JsonSerializerTests
    {
        /// <summary>
        /// xUnit builds a new test instance for each test, so each test gets its own serializer.
        /// </summary>
        readonly JsonSerializer _serializer = new JsonSerializer(null, true);

        [Fact]
        public void SaveWithUnityVectorsRoundTripsThroughAStream()
        {
            var save = ScriptableObject.CreateInstance<PlacedSave>();
            save.Position = new Vector3(1.5f, -2f, 3f);
            save.Offset = new Vector2(4f, 5f);
            save.Tint = new Vector4(0.1f, 0.2f, 0.3f, 0.4f);
            save.Rotation = new Quaternion(0f, 0.7071068f, 0f, 0.7071068f);
            save.Level = 3;

            var stream = new MemoryStream();
            _serializer.SerializeObjectStream(stream, save, true);
            // Writing left the stream at its end, so it is rewound before reading.
            stream.Position = 0;
            var read = _serializer.DeserializeObjectStream<PlacedSave>(stream);

            Assert.Equal(save.Position, read.Position);
            Assert.Equal(save.Offset, read.Offset);
            Assert.Equal(save.Tint, read.Tint);
            Assert.Equal(save.Rotation, read.Rotation);
            // The member after the vectors is read too, so each vector's array was consumed whole.
            Assert.Equal(3, read.Level);
        }

        [Fact]
        public void ArrayOfAbstractSavesComesBackAsEachSubtypeWithDefaultsFilledIn()
        {
            var health = ScriptableObject.CreateInstance<HealthPartSave>();
            health.MaxHealth = 20f;
            health.Target = 4;
            var label = ScriptableObject.CreateInstance<LabelPartSave>();
            label.Label = "door";
            var holder = ScriptableObject.CreateInstance<HolderSave>();
            holder.Parts = new PartSave[] { health, label };

            var stream = new MemoryStream();
            _serializer.SerializeObjectStream(stream, holder, true);
            // ToArray copies the whole buffer whatever the position, so no rewind is needed before
            // decoding it as UTF-8 text.
            string json = System.Text.Encoding.UTF8.GetString(stream.ToArray());
            var read = _serializer.DeserializeObject<HolderSave>(json);

            // A member equal to its DefaultValue is left out of the text and restored on read.
            Assert.DoesNotContain("MaxHealth", json);
            // IsType demands the exact subtype, not just any PartSave.
            var readHealth = Assert.IsType<HealthPartSave>(read.Parts[0]);
            Assert.Equal(20f, readHealth.MaxHealth);
            Assert.Equal(4, readHealth.Target);
            Assert.Equal("door", Assert.IsType<LabelPartSave>(read.Parts[1]).Label);
        }

        [Fact]
        public void FullSaveReadsIntoAPlainHeaderType()
        {
            var holder = ScriptableObject.CreateInstance<HolderSave>();
            holder.GameName = "Cycle 1";
            holder.LastSaved = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            holder.Parts = new PartSave[] { ScriptableObject.CreateInstance<HealthPartSave>() };

            var stream = new MemoryStream();
            _serializer.SerializeObjectStream(stream, holder, true);
            stream.Position = 0;
            // ThinHolder has no Parts member, so the reader must skip that array and still fill
            // the header fields.
            var header = _serializer.DeserializeObjectStream<ThinHolder>(stream);

            Assert.Equal("Cycle 1", header.GameName);
            Assert.Equal(holder.LastSaved, header.LastSaved);
            // DateTime equality compares only ticks, so the Kind is asserted separately.
            Assert.Equal(DateTimeKind.Utc, header.LastSaved.Kind);
        }
    }
}
