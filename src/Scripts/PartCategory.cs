/*
 * A named group of PartData entries, marked Serializable.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PartCategory
{
    public string categoryName;
    public List<PartData> parts = new List<PartData>();
}
