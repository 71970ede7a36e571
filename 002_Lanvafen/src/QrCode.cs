using System.Collections;
using System.Collections.Generic;
using QRCoder;
using UnityEngine;

public static class QrCode
{
    /// <summary>
    /// A width × height texture of the QR code of text, black modules on white with the quiet zone.
    /// </summary>
    public static Texture2D Encoding(string text, int width, int height)
    {
        using (QRCodeGenerator generator = new QRCodeGenerator())
        using (QRCodeData data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M))
        {
            List<BitArray> modules = data.ModuleMatrix;
            int size = modules.Count;
            Color[] pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                // Texture rows start at the bottom, module rows at the top.
                BitArray row = modules[size - 1 - y * size / height];
                for (int x = 0; x < width; x++)
                    pixels[y * width + x] = row[x * size / width] ? Color.black : Color.white;
            }

            Texture2D texture = new Texture2D(width, height);
            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }
    }
}
