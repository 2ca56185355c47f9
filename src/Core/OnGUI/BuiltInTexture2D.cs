namespace RENNOTIA.Core.OnGUI
{
    using UnityEngine;

    /// <summary>
    /// Supports base64 encoded embedded textures
    /// </summary>
    public class BuiltInTexture2D
    {
        Texture2D _texture;
        readonly string _base64EncodedTexture;

        /// <summary>
        /// Initializes a new instance of the <see cref="BuiltInTexture2D"/> class.
        /// </summary>
        /// <param name='base64EncodedTexture'>
        /// Base64 encoded embedded texture.
        /// </param>
        public BuiltInTexture2D(string base64EncodedTexture)
        {
            _base64EncodedTexture = base64EncodedTexture;
            CreateTexture();
        }

        void CreateTexture()
        {
            // The 1x1 size is only a placeholder. LoadImage resizes the texture to the decoded
            // image's dimensions.
            _texture = new Texture2D(1, 1);
            // A string that is not valid base64 throws a FormatException, which surfaces from the
            // constructor.
            _texture.LoadImage(System.Convert.FromBase64String(_base64EncodedTexture));
        }

        public static implicit operator Texture2D(BuiltInTexture2D t)
        {
            // Unity reports a destroyed texture as null, so a texture destroyed elsewhere is
            // rebuilt from the stored string on the next conversion.
            if (t._texture == null)
            {
                t.CreateTexture();
            }

            return t._texture;
        }
    }
}
