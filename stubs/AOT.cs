// Stands in for the engine's ahead-of-time compilation attributes (only so `using AOT;` compiles).
namespace AOT
{
    public class MonoPInvokeCallbackAttribute : System.Attribute
    {
        public MonoPInvokeCallbackAttribute(System.Type type) { }
    }
}
