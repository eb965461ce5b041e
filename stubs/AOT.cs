// Stands in for the engine's ahead-of-time compilation attributes (only so `using AOT;` compiles).
namespace AOT { internal class Placeholder { } }
