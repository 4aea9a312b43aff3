/*
 * Plain holder pairing a building object with a maximum capacity and a resource value.
 */
using UnityEngine;
using EZProtocol;

class ResourceGaragePacker
{
    public EFObject building;
    public int capacityMax;
    public Resource resource;
}
