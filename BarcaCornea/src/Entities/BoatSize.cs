/*
 * Lists boat sizes; a level's boat layer picks one by its number, counting from zero in this
 * order.
 */
using GXPEngine;
using GXPhysics;
using Red;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

namespace BarcaCornea.Entities
{
    public enum BoatSize
    {
        TEST,
        TINY,
        SMALL,
        MEDIUM,
        LARGE,
    }
}
