/*
 * Pairs a Name string with the raw bytes of an Image.
 */
namespace POSApp.Services
{
    public class SignageImage
    {
        public string Name { get; set; }
        public byte[] Image { get; set; }
    }
}
