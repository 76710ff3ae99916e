// Load-only shim of PresentationCore for the tests under Mono (see the project file); its type
// names are in Names.cs.
