// Stand-in plumbing: the Device program (stubs/Device) reads and drives the phone stand-in's internals.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Device")]
