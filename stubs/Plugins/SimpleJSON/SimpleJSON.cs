// Stand-in for SimpleJSON: src/PauseMenuController.cs names the namespace in a using but calls
// nothing from it, and C# needs a type in a namespace for such a using to compile. This empty
// class is that type.
namespace SimpleJSON
{
	static class Placeholder { }
}
