/*
 * Declares two enums: actions when a file already exists, and HTTP verbs.
 */
using Models.DBModels;
using Newtonsoft.Json;

namespace ComBusinessLayer.WebApiBusiness
{
    public enum FileExistsAction
    {
        Overwrite,
        Append,
        Cancel
    }

    public enum HttpVerb
    {
        GET,
        POST,
        HEAD
    }
}
