/*
 * Stores a 64-bit id as two 32-bit int fields, Low and High, and rebuilds it through Raw for
 * hashing, printing and the implicit conversion to ulong. Equality compares the two halves by
 * value, so separate instances holding the same id compare equal.
 */
using System;

namespace RENNOTIA.Core
{
    [Serializable]
    public class SerializableLong
    {
        public int Low;
        public int High;

        public SerializableLong( ulong id )
        {
            // Masking keeps the bottom 32 bits, and the int cast reinterprets them, so 0xFFFFFFFF
            // becomes Low = -1.
            Low = ( int )( id & 0xFFFFFFFF );
            High = ( int )( id >> 32 );
        }

        public SerializableLong( int low , int high )
        {
            Low = low;
            High = high;
        }

        public static SerializableLong None = new SerializableLong( 0 );

        public static SerializableLong NewId()
        {
            Guid guid = Guid.NewGuid();
            // The id is the first 8 of the Guid's 16 bytes.
            return new SerializableLong( BitConverter.ToUInt64( guid.ToByteArray() , 0 ) );
        }

        public ulong Raw
        {
            // Low goes through uint first so that a negative Low such as -1 widens to 0xFFFFFFFF
            // instead of sign-extending and overwriting High's bits.
            get { return ( ulong )( uint )High << 32 | ( uint )Low; }
        }

        public override bool Equals( object obj )
        {
            // An obj that is not a SerializableLong becomes null here, which compares unequal to
            // this.
            return ( this == ( obj as SerializableLong ) );
        }

        public override int GetHashCode()
        {
            return Raw.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format( "0x{0:X}" , Raw );
        }

        public static implicit operator ulong( SerializableLong id )
        {
            return id.Raw;
        }

        public static bool operator ==( SerializableLong a , SerializableLong b )
        {
            // If both are the same instance, or both are nulls, then they're the same
            if ( object.ReferenceEquals( a , b ) )
            {
                return true;
            }

            //If one is null, but not other, we know they're not equal
            if ( ( object.ReferenceEquals( a , null ) || object.ReferenceEquals( b , null ) ) )
            {
                return false;
            }

            return a.Low == b.Low && a.High == b.High;
        }

        public static bool operator !=( SerializableLong a , SerializableLong b )
        {
            return !( a == b );
        }
    }
}
