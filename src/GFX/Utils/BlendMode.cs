/*
 * Lists six blend modes as a plain enum, numbered from zero in declared order.
 */
namespace RENNOTIA.GFX.Utils
{
    public enum BlendMode { Copy, Multiply, MultiplyDouble, Add, AddSmoooth, Blend }
}
