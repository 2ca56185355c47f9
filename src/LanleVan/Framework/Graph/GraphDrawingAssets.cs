/*
 * Holds a fixed set of shared graph icons: six dots, two of them with plus signs, each exposed as
 * a static readonly BuiltInTexture2D built from an embedded string literal. Every field is created
 * through the same BuiltInTexture2D constructor call, so all decoding and texture creation happens
 * in that type, not here. Callers read the fields directly by name. Because the fields are static,
 * each icon object exists once per application domain and is shared by every caller. Because they
 * are readonly, the references cannot be swapped after initialization, but any change made to one
 * of these objects is seen by all users. The initializers run before a field is first read, and no
 * call order is required.
 */
using RENNOTIA.Core.OnGUI;
using UnityEngine;

namespace LanleVan.Framework.Graph
{
    /// <summary>
    /// The class is not static, so instances can be created, but it has no instance members and all
    /// access goes through its static fields. There is no static constructor, so the runtime may
    /// run the field initializers at any point before the first static field is read, not
    /// necessarily at first use of the type. All six initializers run together in textual order. If
    /// one BuiltInTexture2D constructor throws, the type initializer fails, and later reads of any
    /// of these fields also fail with a TypeInitializationException.
    /// </summary>
    public class GraphDrawingAssets
    {
        /// <summary>
        /// Image of a blue dot.
        /// </summary>
        public static readonly BuiltInTexture2D BlueDotTexture = new BuiltInTexture2D(@"iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAchJREFUeNqcks1OGzEQx2dtz5pNQhJCIHBAvRdQLkhIcOTCA3CqmhOiD9AXaPsCvADixMepD1AVIYEQB6RcEJw48XEhJJQSsmwcJ3E9600lxAEJS395156f/57xeMYYGIyRxR8Vrm5XRXRVFtFNjta6wdRjN/hw2pMTmw/H37YGsd4AHJ3/ui3/VlfCDkjFi6B5we4yQBOC7DUgzSOl8nM/70/WP/8HCUrd/fpU49OexjEAHlgNATDfRvD4YNR1KLX2zPP48i7BXn7heyVo7G80+hNS46SNyAAIUgJ7wt3NdAHbN1AMj1RUXFoTlFOomdRDFvJzTphNYAIxATVozEGoryVSHagQLVFyTjFYSOBhd2WWgH1tD4pAZWYhaB6UGVVP47hzICeC5IidrWThpeyaHv4IxLgEuHQ5xbB1Ela+PYSnrHzn2OtYdxvea8W/gt4J+2FeUSEoJ7qeSDmIZpaASZGwU4vfltHjyu6t26BCsETkRBD3X3zL8ByIYdQRaXOvUNfgrYHhBaT/HCpiGLURdUSpvmOwfemqR6Kc+h03W+HTOZTOvhiKJeZ1y2XKUmXnQGdn4nyxfQ2yWYV0/ffrlntPk/8TYADYu9A8TGmCKgAAAABJRU5ErkJggg==");
        /// <summary>
        /// Image of a black plus sign in a circle.
        /// </summary>
        public static readonly BuiltInTexture2D PlusDotTexture = new BuiltInTexture2D(@"iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAcZJREFUeNqcks9qU0EUxr8zf3JzTdIkBI0WXUhJyardCBYqFFdduikIpe2muGhfwCcQzAt0Iy6q4kpfwJXgqiLS0k1raTdi06ghTZvm5t7cmfHODYltFCp+zGqY33fOnPORMQZ9ja/eWNR1WtY1NqlqlLV3vGiarKi3WME8/7JWfdl/S32wtDT6Ktxhc55uO3qkC2QUwKLjC7CmhNN1fVHWb/ZeHC4MQAsFG3y+fatByIVwq3kkaqnYMLx5hqDcBJoC8nPWJO6q1xam0sr1xe4n/qyVPXaooMBcQvrDKAqPe2C9EoEPj2CiBswPDrmd8eUd9UjYP3nwYoinCSxFGJYsMJjQQKc1VM13eF0uCzsIkw/gfstBVlP4m2jtGqwdm/CgxtrQW86kiKc3oSD3U4P2zuv8Xb0CiHstBO8oy2JHSfhX0ZXeWxHvqSNytgXrOFzJDqcvPt2BafB4tyJe7k85o6ZOwGZbEHmCenL1QpX0eqM3nI6B9zaBmLGJkKdJH5HTZVJfGdSm9C1zIQDswSnJUpSk9xnojWRvFfd9JBbOEB4wtJ66vwMwHDmMBY4oK4jbGswh6O9RlV2O7kf5Z+T+J+S/BBgAVnXjtQgohhQAAAAASUVORK5CYII=");
        /// <summary>
        /// Image of a gray plus sign in a circle.
        /// </summary>
        public static readonly BuiltInTexture2D GrayPlusDotTexture = new BuiltInTexture2D(@"iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAZBJREFUeNqkUj1PwlAUPa2ktAEaIaExGJJigoujAZxw7GpgMTEszpLwCzD6G5xdWGBzImHxa/IjYTORRJSBojBAU4EWJFZvk5IY0AHP8vLuvefdc989jGVZcLC9e5T/1Bv7Rvd5Ve++uSgmBlYmQmBNZUX59Kp4eOzUMg4xuXNwqzVuYlq3w2AOlgOStSxv3V+fnSSmRCK1Hirx8WgEnufhdrthGIZN8Hq9GI/H6Pf74L7joQ3ljshLF49MXns63xv0dcbn8yESiaDdbqNQKCCVSqFUKiEej2M4HOJd14FRL1S8fLVYmonkCYIAWZbh8XhmZIqiiFgsBr/fD6oljos+gpIksVarzRsPlUrFPiVJQq/XA3GYaHTdMk0DHMfZ8v5CJpOx5+V5ASwWBLOZSH50Wi8ukqFp2jThdKcuDsLhMOr1OqRQZMLScilIEhRFQTqdnnk9l8shm83CNE37bhuCHEHLpW7VavVXaeVyGaqq2kYgzowBgsGgvXQqItBeB4MBms3mDwP8z3KLmPxLgAEAjx/cdFlzSYsAAAAASUVORK5CYII=");
        /// <summary>
        /// Image of a gray dot.
        /// </summary>
        public static readonly BuiltInTexture2D GrayDotTexture = new BuiltInTexture2D(@"iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAZdJREFUeNqkUjtLw1AUPnn0kT6SEqhNI0qbNWPxMeno6ii4OfsbKvobnAW3jk4FF19LfUAnBQeRCo1GqWkaY21sauy5eEOlnfTAx7333PNxXh8TBAFQW17bLn85jY0P637asUwefaKs+IKsGaxY2DutbO3QWIYSl1Y3L+zG+ZxtvTAwwTLyVJApLF6dHewuhEQkPd4czn96HsTjcchms5BMJoHjOPCGPtM0wXVdiMZioOorl0jmjm+Zsn13tP7uOkw6nYZisQiiKBIiQpIkUFUVut0uvDkOgNdWKydPATczW9h/frjOCIIAmqZBIpH4BfTHhpny+Ty0Wi2w26+MJMkai4PAmnO5HAmimVKp1Bh0XSf9IocPpzcsD/tDIBGzRKNR0ifaYDAARVHIHTk8nRoGYTAS6Yk+/ifE933o9/vhlFncE156vR5EIhECJExCp9MBulsWl4uPZrNJyqLATIjRd71eJ0QiCFQELte27fBjklWrVTAMgwgBOWMCwOWXSiUyfizPsiyo1WqkolEB/E9yfxH5twADAG1jx07pqhI1AAAAAElFTkSuQmCC");
        /// <summary>
        /// Image of a green dot.
        /// </summary>
        public static readonly BuiltInTexture2D GreenDotTexture = new BuiltInTexture2D(@"iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAa1JREFUeNqckrtKA0EUhs+ZS9ZbshGLqCAiIZIujeCLWInaiIW+ir2N2KhY+Qo+gCJisPECWghqlBCDmnWzOzPOmZ0EIYXgsD/LDPPNf25ojIHemt+aWtVNXNcNVlMNDOmMl0yblXSdTZi9253ng95d7IGVtenD9JotRboT6EICkFcAzH6xANaWECTDsajq47v9p5U+SFD3lC93ZloIxRQwQGA5BJT2AvMWbQHyIjS5RXVEMFY2J1eTc777Gb4HOKGADVtoxDpZGAnmGWdsAOaNg7zKx3JBbQjKKYLIQXzMQqMIfJRgcrWOAjMwNaDHNKhGHPCmXBdUCDPezZwsIEIPkshVeMcUQccGVDkFXQ9qzFWvqFx43LvxglXe/3/LnolZcsXQvYeSXocsPB+mcx3KCuQcbaEpXxNle+H69C2KmFMuJwqPgJ76oC8StFjWW9fclnSvUSEoJyfp5c6wv9cPtq/E0ETIj6EYWhz+WuqRgbqUMTGMxogmAk8KRr8wWz3IlHjZNpDSewZf2yOG7hIzMHJQ7gaiqkDMaZevfrUuNxySMzk4cv8Z8h8BBgBaONBMpJE/JwAAAABJRU5ErkJggg==");

        /// <summary>
        /// Image of a magenta dot.
        /// </summary>
        public static readonly BuiltInTexture2D MagentaDotTexture = new BuiltInTexture2D(@"iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAaxJREFUeNqckrFKA0EQhucut25M1OhFjQZFsJGYhDQ+ipVo5RPEyi4I1oJYW2npAwQrRSQWNkJs0uXSXIiHiB7HuZp1/iMHUVHB+TgWhv+fvZ0ZQ2tNcexN7W25CXe7bbUrHauTQW7xbfFp6W3pbu597rj2WDuJtUZs3MnunN7K23XySU6H02Qrm0zGFz49yAcK0kG4Fq6dHXgHm9Bbsameqm8Uu0VjRs3QKJNkRphEmCAKiXpBT9Zz9Q3KEsGcMA6Nrevk9e5yb9nKqzxlmEkmPieYMSbbz1I+yBs3Ezcrzr7TtvAm0zflvJqPxCAW41bBIBSTURlyfEe6wt220IjcSy4SwmQzOMcZ/PKwMWDKYZkuRi8qJro3q2YjI26CaWqA/QXkVtUqwRM1RzKoDvP4ABRJMWgQ4pWxmBcGYWJOaHlyAAqkfqErutFsTQzXlW5UTQwx8gNN2SR4TGyEl/ZCVPorWqJFl+nLEB7C5lTt6mlhodA/Ekf6iq70Pd3rDnW0R55+pufoa4iGhgZaeL6tXMWvSF4tKqlS9F5HOMR5Ok+ff1o5479L/iHAANgczuES5wGXAAAAAElFTkSuQmCC");
    }
}
