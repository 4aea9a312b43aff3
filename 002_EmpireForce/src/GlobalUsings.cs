// Most game files name EFObjectID (protocol library) and the EmpireForce enums (Constant.cs)
// without a using; the Unity project compiled them as one global scope.
global using EZProtocol;
global using EmpireForce;
