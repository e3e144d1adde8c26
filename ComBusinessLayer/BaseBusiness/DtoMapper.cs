/*
 * Extension methods that map one object, or a list, between entity and DTO types through
 * AutoMapper's static Mapper. A map for each type pair must be configured before the first call.
 */
using AutoMapper;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// Dto转换Entity
    /// </summary>
    public static class DtoMapper
    {
        /// <summary>
        /// 对象转换
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T Convert<S, T>(this S source)
        where S : class
        where T : class
        {
            return Mapper.Map<S, T>(source);
        }
        /// <summary>
        /// 集合对象转换
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<T> Convert<S, T>(this System.Collections.Generic.List<S> source)
       where S : class
       where T : class
        {
            // Maps the whole list in one call. S and T are element types, so callers name the item
            // types rather than List types.
            return Mapper.Map<System.Collections.Generic.List<S>, System.Collections.Generic.List<T>>(source);
        }
    }
}
