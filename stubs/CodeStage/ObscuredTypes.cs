// Stand-in for the asset-store anti-cheat types CodeStage.AntiCheat.ObscuredTypes: the value is
// kept masked with a random key in memory and converts to and from the plain type.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        private int key;
        private int hiddenValue;

        public static implicit operator ObscuredInt(int value)
        {
            int key = Random.Shared.Next();
            return new ObscuredInt { key = key, hiddenValue = value ^ key };
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.hiddenValue ^ value.key;
        }

        public override string ToString()
        {
            return ((int)this).ToString();
        }
    }

    public struct ObscuredUInt
    {
        private uint key;
        private uint hiddenValue;

        public static implicit operator ObscuredUInt(uint value)
        {
            uint key = (uint)Random.Shared.Next();
            return new ObscuredUInt { key = key, hiddenValue = value ^ key };
        }

        public static implicit operator uint(ObscuredUInt value)
        {
            return value.hiddenValue ^ value.key;
        }

        public override string ToString()
        {
            return ((uint)this).ToString();
        }
    }
}
