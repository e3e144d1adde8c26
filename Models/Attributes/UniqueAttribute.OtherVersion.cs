/*
 * Marker attribute with no data, usable once on any target.
 */
namespace Models.Attributes
{
    using System;
    
    public class UniqueAttribute : Attribute
    {
        
        public UniqueAttribute()
        {
        }
    }
}
