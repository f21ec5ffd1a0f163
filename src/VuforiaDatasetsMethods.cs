/*
 * Gives each VuforiaDatasets value its enum name in lowercase.
 */
using System;

public static class VuforiaDatasetsMethods
{
    public static string Name(this VuforiaDatasets dataset)
    {
        return dataset.ToString().ToLowerInvariant();
    }   
}
