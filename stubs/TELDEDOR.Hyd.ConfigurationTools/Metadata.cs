// Stand-in for the configuration tools' metadata model (TELDEDOR.Hyd.ConfigurationTools), which
// is not available here. It holds what the value editors and MetadataHelpers read, and lets a
// caller build that metadata.
using System.Collections.Generic;

namespace TELDEDOR.Hyd.ConfigurationTools
{
  public enum MetadataTypes
  {
    None,
    Struct,
    Enum,
  }

  /// <summary>
  /// The element type of a setting. The two sets of names for integers of one width and sign
  /// are aliases of each other.
  /// </summary>
  public enum SimpleElementTypes
  {
    Int8 = 1,
    Int16 = 2,
    Int32 = 3,
    Int64 = 4,
    Uint8 = 5,
    Uint16 = 6,
    Uint32 = 7,
    Uint64 = 8,
    Boolean = 9,
    StringUnicode = 10,
    SimpleElementTypeString = 11,
    SimpleElementTypeEnum = 12,
    SimpleElementTypeChar = Int8,
    SimpleElementTypeShort = Int16,
    SimpleElementTypeInteger = Int32,
    SimpleElementTypeLong = Int64,
    SimpleElementTypeUChar = Uint8,
    SimpleElementTypeUShort = Uint16,
    SimpleElementTypeUInteger = Uint32,
    SimpleElementTypeULong = Uint64,
  }

  /// <summary>
  /// The metadata of one configuration setting or struct field.
  /// </summary>
  public class Metadata
  {
    public Metadata(uint uid, uint psid, string name, string label, SimpleElementTypes simpleType,
      string accessRight, bool isInternal, bool isArray, int arrayMinLength, int arrayMaxLength,
      string description, long min, long max, MetadataTypes metadataType, string format,
      string descriptionInternal, uint oid, string sourceReference, string units, int numIndexes)
    {
      Uid = uid;
      Psid = psid;
      Name = name;
      Label = label;
      SimpleType = simpleType;
      AccessRight = accessRight;
      IsInternal = isInternal;
      IsArray = isArray;
      ArrayMinLength = arrayMinLength;
      ArrayMaxLength = arrayMaxLength;
      Description = description;
      Min = min;
      Max = max;
      MetadataType = metadataType;
      Format = format;
      DescriptionInternal = descriptionInternal;
      Oid = oid;
      SourceReference = sourceReference;
      Units = units;
      NumIndexes = numIndexes;
      TableIndexes = new List<TableIndex>();
    }

    public uint Uid { get; private set; }
    public uint Psid { get; private set; }
    public uint Oid { get; private set; }
    public string Name { get; private set; }
    public string Label { get; private set; }
    public SimpleElementTypes SimpleType { get; private set; }
    public MetadataTypes MetadataType { get; private set; }
    public string AccessRight { get; private set; }
    public bool IsInternal { get; private set; }
    public bool IsArray { get; private set; }
    public int ArrayMinLength { get; private set; }
    public int ArrayMaxLength { get; private set; }
    public string Description { get; private set; }
    public string DescriptionInternal { get; private set; }
    public long Min { get; private set; }
    public long Max { get; private set; }
    public string Format { get; private set; }
    public string SourceReference { get; private set; }
    public string Units { get; private set; }
    public int NumIndexes { get; private set; }
    public List<TableIndex> TableIndexes { get; private set; }
    public MetadataDetails Details { get; private set; }

    public void SetDetails(MetadataDetails details)
    {
      Details = details;
    }
  }

  /// <summary>
  /// The enum names and numbers, or the struct fields, of a setting.
  /// </summary>
  public class MetadataDetails
  {
    public MetadataDetails(string enumStructTypeName, Dictionary<string, int> enums, List<StructField> structFields)
    {
      EnumStructTypeName = enumStructTypeName;
      Enums = enums;
      StructFields = structFields;
    }

    public string EnumStructTypeName { get; private set; }
    public Dictionary<string, int> Enums { get; private set; }
    public List<StructField> StructFields { get; private set; }
  }

  /// <summary>
  /// A field of a struct and its place in the struct's bits.
  /// </summary>
  public class StructField
  {
    public StructField(Metadata metaData, int elemLsbBitPos, int elemBitWidth)
    {
      MetaData = metaData;
      ElemLsbBitPos = elemLsbBitPos;
      ElemBitWidth = elemBitWidth;
    }

    public Metadata MetaData { get; private set; }
    public int ElemLsbBitPos { get; private set; }
    public int ElemBitWidth { get; private set; }
  }

  /// <summary>
  /// An index of a table setting.
  /// </summary>
  public class TableIndex
  {
    public TableIndex(long min, long max, Dictionary<string, uint> enums)
    {
      Min = min;
      Max = max;
      Enums = enums;
    }

    public long Min { get; private set; }
    public long Max { get; private set; }
    public Dictionary<string, uint> Enums { get; private set; }
  }
}
