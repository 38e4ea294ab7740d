/*
 * Packs two ints into one long through an explicit layout: lowID and highID overlay the first and
 * second four bytes of ID. GetId orders the pair so that (3, 7) and (7, 3) give the same key.
 * GetHash keeps the order given, and GetIds splits a packed long back into its two halves.
 */
using System.Runtime.InteropServices;

namespace Inflamous.Logic {
    [StructLayout(LayoutKind.Explicit)]
    public struct PairID {
        [FieldOffset(0)] private long ID;
        [FieldOffset(0)] private int lowID;
        [FieldOffset(4)] private int highID;

        public static long GetId(int id1, int id2) {
            PairID output;
            // Every field of the local struct must be assigned before it is read; zeroing ID first
            // satisfies that.
            output.ID = 0;

            if (id1 > id2) {
                output.lowID = id2;
                output.highID = id1;
            } else {
                output.lowID = id1;
                output.highID = id2;
            }

            return output.ID;
        }

        /// <summary>
        /// Unlike GetId, the argument order is kept here, so (3, 7) and (7, 3) give different
        /// values.
        /// </summary>
        public static long GetHash(int value1, int value2) {
            PairID output;
            output.ID = 0;
            output.lowID = value1;
            output.highID = value2;

            return output.ID;
        }

        public static void GetIds(long id, out int id1, out int id2) {
            PairID input;
            // Both halves are assigned first only for definite assignment; setting ID then
            // overwrites all eight bytes.
            input.lowID = 0;
            input.highID = 0;
            input.ID = id;

            id1 = input.lowID;
            id2 = input.highID;
        }
    }
}
