// Stand-in for Rewired, the input plug-in: the scripts import its namespace and use nothing in it.
namespace Rewired { }
