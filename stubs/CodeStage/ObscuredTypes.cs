// Stands in for the anti-cheat plugin's CodeStage.AntiCheat.ObscuredTypes: values kept encrypted in memory
// so memory scanners cannot find them. The game only names the namespace (a using); ObscuredInt is its
// basic type: an int stored XORed with a key, read and written as a plain int.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        const int k_Key = 444444;

        // the key travels with the value, so a default ObscuredInt (key 0) reads as 0
        int mKey;
        int mHidden;

        ObscuredInt(int value)
        {
            mKey = k_Key;
            mHidden = value ^ k_Key;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.mHidden ^ value.mKey;
        }
    }
}
