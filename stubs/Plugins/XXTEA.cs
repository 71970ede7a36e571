// Stands in for the XXTEA decryption helper; the stand-in's bundles are not encrypted, so the bytes come back unchanged.
public static class XXTEA
{
    public static byte[] NetDecrypt(byte[] data, string key)
    {
        return data;
    }
}
