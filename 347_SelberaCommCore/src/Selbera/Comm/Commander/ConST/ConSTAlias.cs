// Drivers and view models name the ConST marks as "ConST.RWMark" with only
// "using Selbera.Comm.Commander;" in force, others import Selbera.Comm.Commander.ConST as a
// namespace; this alias lets both forms reach the one RWMark.
global using ConST = Selbera.Comm.Commander.ConST;
