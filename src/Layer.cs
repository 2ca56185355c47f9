/*
 * Resolves named physics layers to their indices once, and adds bit-mask helpers built on those
 * indices. GetMask turns an index into a single-bit mask, and its params overload ORs several of
 * those bits together. MaskAllBut inverts one bit, and IsColliderOnLayer compares a collider's
 * layer against a list of indices. ViewMaskBits and ViewBitAt print an int as grouped binary
 * digits so a mask can be inspected.
 */
using System;
using UnityEngine;

public static class Layer
{
    #region Static Properties

    /// <summary>
    /// Each property holds the result of LayerMask.NameToLayer, which is -1 when no layer with that
    /// name is defined in the project's layer settings.
    /// </summary>
    public static int Default { get; private set; }
    public static int IgnoreRaycast { get; private set; }
    public static int DeadEntity { get; private set; }

    public static int Entity { get; private set; }

    public static int WallRendered { get; private set; }

    public static int LOSBlocker { get; private set; }

    public static int Projectile { get; private set; }
    public static int Pickup { get; private set; }
    public static int Wall { get; private set; }
    public static int Floor { get; private set; }

    public static int AgentRagdoll { get; private set; }
    public static int MoveTarget { get; private set; }
    public static int Door { get; private set; }
    public static int Damageable { get; private set; }
    public static int InternalSystems { get; private set; }
    public static int KillPlane { get; private set; }
    public static int Backdrop { get; private set; }
    public static int NavMeshBlocker { get; private set; }
    public static int FogOfWar { get; private set; }

    #endregion

    #region Constructors

    /// <summary>
    /// The static constructor runs before the first use of any member, so every property already
    /// holds its resolved index when read. Each assignment is independent, so their order does not
    /// matter.
    /// </summary>
    static Layer()
    {
        Default = LayerMask.NameToLayer("Default");
        IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
        Entity = LayerMask.NameToLayer("Entity");
        AgentRagdoll = LayerMask.NameToLayer("Agent Ragdoll");
        MoveTarget = LayerMask.NameToLayer("MoveTarget");
        Projectile = LayerMask.NameToLayer("Projectile");
        DeadEntity = LayerMask.NameToLayer("DeadEntity");
        Floor = LayerMask.NameToLayer("Floor");
        WallRendered = LayerMask.NameToLayer("Wall (Rendered)");
        Door = LayerMask.NameToLayer("Door");
        Damageable = LayerMask.NameToLayer("Damageable");
        LOSBlocker = LayerMask.NameToLayer("LOS Blocker");
        InternalSystems = LayerMask.NameToLayer("InternalSystems");
        KillPlane = LayerMask.NameToLayer("Kill Plane");
        Backdrop = LayerMask.NameToLayer("Backdrop");
        NavMeshBlocker = LayerMask.NameToLayer("NavMesh Blocker");
        Pickup = LayerMask.NameToLayer("Pickup");
        Wall = LayerMask.NameToLayer("Wall");
        FogOfWar = LayerMask.NameToLayer("Fog of War");
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Shifts 1 left by the index, so layer 8 gives 256. C# masks an int shift count to its low
    /// five bits, so an unresolved layer of -1 becomes 1 &lt;&lt; 31.
    /// </summary>
    public static int GetMask(int layer)
    {
        return 1 << layer;
    }

    /// <summary>
    /// Returns false at once for a trigger when ignoreTriggers is set. Otherwise it returns true on
    /// the first entry equal to the GameObject's layer, and false when nothing matches or the array
    /// is empty.
    /// </summary>
    public static bool IsColliderOnLayer(Collider collider, int[] layers, bool ignoreTriggers)
    {
        // Safety exit.
        if (ignoreTriggers && collider.isTrigger) { return false; }

        // Check the alternate layers.
        for (int i = 0; i < layers.Length; i++)
        {
            // Short circuit
            if (collider.gameObject.layer == layers[i])
            {
                return true;
            }
        }

        return false;
    }

    /// Get a LayerMask mask from multiple layers.
    public static int GetMask(params int[] layers)
    {
        // The mask starts from the first entry, so at least one layer must be passed; an empty
        // call throws IndexOutOfRangeException. Example: layers 8 and 9 give 256 | 512 = 768.
        int mask = GetMask(layers[0]);

        // Could leave grunt work to GetMask, but this is simple.
        for (int i = 1; i < layers.Length; i++)
        {
            mask |= GetMask(layers[i]);
        }
        return mask;
    }

    /** All layers except \a layer.
	 *
	 * \param layer Layer index
	 * \see GetMask
	 */
    public static int MaskAllBut(int layer)
    {
        // ~GetMask clears only the layer's bit. The AND with a 64-bit all-ones low word, followed
        // by the cast back to int, keeps those 32 bits, so layer 0 yields -2 (every bit but bit
        // 0).
        return (int)(0xFFFFFFFFL & ~GetMask(layer));
    }

    public static string ViewMaskBits(int num)
    {
        string bits = string.Empty;
        // On a little-endian machine, GetBytes puts the least significant byte first, so walking
        // from the last index prints the most significant byte first. Example: 5 prints as
        // "00000000 00000000 00000000 00000101 ", with a space after every byte group, including
        // the last.
        byte[] bytes = BitConverter.GetBytes(num);

        for (int i = bytes.Length - 1; i >= 0; i--)
        {
            for (int j = 7; j >= 0; j--)
            {
                bits += ViewBitAt(bytes[i], j);
            }

            bits += " ";
        }
        return bits;
    }

    /// <summary>
    /// Returns "1" or "0" for the bit at positions 0 through 7, and an empty string for any higher
    /// position.
    /// </summary>
    private static string ViewBitAt(byte b, int position)
    {
        string bit = string.Empty;

        // Area and position are eloquent.
        if (position > 7) { return string.Empty; }  // doh

        // Finally, the magic.
        byte attempt = (byte)Math.Pow(2, position);
        // The test value is 2 to the power of position. Example: b = 5 at position 2 tests against
        // 4, and 5 & 4 == 4 gives "1".
        if ((b & attempt) == attempt)
        {
            bit += "1";
        }
        else
        {
            bit += "0";
        }

        return bit;
    }

    #endregion
}
