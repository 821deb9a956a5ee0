/*
 * The LabVIEW flatten-to-XML data (namespace http://www.ni.com/labview) that legacy method and
 * plate files hold: an LVData root of named scalars, enums, arrays, clusters, variants and
 * waveforms. LabView walks these objects by their type names.
 */
using System.Xml.Serialization;

namespace TalvoTor
{
    /// <summary>
    /// XmlSerializer reads the root LVData element in the LabVIEW namespace into this object. Every
    /// child it recognizes becomes one entry of Items, in document order.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    [XmlRoot("LVData", Namespace = LVDataRootType.LabViewNamespace, IsNullable = false)]
    public class LVDataRootType
    {
        /// <summary>
        /// Every type in this file names its XmlType with this constant, so all elements must carry
        /// this namespace to be matched.
        /// </summary>
        public const string LabViewNamespace = "http://www.ni.com/labview";

        /// <summary>
        /// The element name chooses the class stored in Items. For example, a DBL child becomes a
        /// DBLType and a Cluster child becomes a ClusterType. Children with names not listed here
        /// are not mapped into Items. Readers tell entries apart by their runtime type.
        /// </summary>
        [XmlElement("I8", typeof(I8Type))]
        [XmlElement("I16", typeof(I16Type))]
        [XmlElement("I32", typeof(I32Type))]
        [XmlElement("U8", typeof(U8Type))]
        [XmlElement("U16", typeof(U16Type))]
        [XmlElement("U32", typeof(U32Type))]
        [XmlElement("SGL", typeof(SGLType))]
        [XmlElement("DBL", typeof(DBLType))]
        [XmlElement("EXT", typeof(EXTType))]
        [XmlElement("CSG", typeof(CSGType))]
        [XmlElement("CDB", typeof(CDBType))]
        [XmlElement("CXT", typeof(CXTType))]
        [XmlElement("Boolean", typeof(BooleanType))]
        [XmlElement("String", typeof(StringType))]
        [XmlElement("Path", typeof(PathType))]
        [XmlElement("Refnum", typeof(RefnumType))]
        [XmlElement("DAQChannel", typeof(DAQChannelType))]
        [XmlElement("EB", typeof(EBType))]
        [XmlElement("EW", typeof(EWType))]
        [XmlElement("EL", typeof(ELType))]
        [XmlElement("Array", typeof(ArrayType))]
        [XmlElement("Cluster", typeof(ClusterType))]
        [XmlElement("LvVariant", typeof(LvVariantType))]
        [XmlElement("WDT", typeof(WDTType))]
        public object[] Items;
    }

    /// <summary>
    /// The common shape of scalar elements: a Name child and a Val child, both kept as text. Any
    /// conversion of Val to a number or flag is left to the code that reads these objects.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class LVDataType
    {
        public string Name;
        public string Val;
    }

    /// <summary>
    /// The scalar subclasses add no fields. Each exists so the element name maps to its own type,
    /// which lets readers tell the value kinds apart by class.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class I8Type : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class I16Type : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class I32Type : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class U8Type : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class U16Type : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class U32Type : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class SGLType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class DBLType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class EXTType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class CSGType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class CDBType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class CXTType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class BooleanType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class StringType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class PathType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class RefnumType : LVDataType { }

    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class DAQChannelType : LVDataType { }

    /// <summary>
    /// An enumerated element: its Name, the list of Choice texts, and the stored Val text.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class EBType
    {
        public string Name;
        /// <summary>
        /// XmlElement on an array maps each repeated Choice child directly, with no wrapping
        /// element around the list.
        /// </summary>
        [XmlElement("Choice")]
        public string[] Choice;
        public string Val;
    }

    /// <summary>
    /// Has the same shape as EBType. It is a separate class because each element name in the Items
    /// mappings needs its own type.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class EWType
    {
        public string Name;
        [XmlElement("Choice")]
        public string[] Choice;
        public string Val;
    }

    /// <summary>
    /// Has the same shape as EBType and EWType, under its own element name.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class ELType
    {
        public string Name;
        [XmlElement("Choice")]
        public string[] Choice;
        public string Val;
    }

    /// <summary>
    /// An array element: its Name, one Dimsize entry per dimension, and the element values as one
    /// flat Items list.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class ArrayType
    {
        public string Name;
        /// <summary>
        /// Repeated Dimsize children are read in order, one per dimension. Nothing here checks them
        /// against the number of Items.
        /// </summary>
        [XmlElement("Dimsize")]
        public int[] Dimsize;
        /// <summary>
        /// Uses the same mapping as the root's Items, so arrays may hold clusters, variants or
        /// further arrays.
        /// </summary>
        [XmlElement("I8", typeof(I8Type))]
        [XmlElement("I16", typeof(I16Type))]
        [XmlElement("I32", typeof(I32Type))]
        [XmlElement("U8", typeof(U8Type))]
        [XmlElement("U16", typeof(U16Type))]
        [XmlElement("U32", typeof(U32Type))]
        [XmlElement("SGL", typeof(SGLType))]
        [XmlElement("DBL", typeof(DBLType))]
        [XmlElement("EXT", typeof(EXTType))]
        [XmlElement("CSG", typeof(CSGType))]
        [XmlElement("CDB", typeof(CDBType))]
        [XmlElement("CXT", typeof(CXTType))]
        [XmlElement("Boolean", typeof(BooleanType))]
        [XmlElement("String", typeof(StringType))]
        [XmlElement("Path", typeof(PathType))]
        [XmlElement("Refnum", typeof(RefnumType))]
        [XmlElement("DAQChannel", typeof(DAQChannelType))]
        [XmlElement("EB", typeof(EBType))]
        [XmlElement("EW", typeof(EWType))]
        [XmlElement("EL", typeof(ELType))]
        [XmlElement("Array", typeof(ArrayType))]
        [XmlElement("Cluster", typeof(ClusterType))]
        [XmlElement("LvVariant", typeof(LvVariantType))]
        [XmlElement("WDT", typeof(WDTType))]
        public object[] Items;
    }

    /// <summary>
    /// An array of plate cells; LabView restarts its cell numbering for each one.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class CellArray : ArrayType { }

    /// <summary>
    /// A cluster element: its Name, the NumElts count as written in the file, and the members in
    /// Items in document order.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class ClusterType
    {
        public string Name;
        /// <summary>
        /// Taken from the file as given and not compared with Items.Length here.
        /// </summary>
        public int NumElts;
        /// <summary>
        /// Uses the same mapping as the root, so clusters can nest clusters and arrays to any
        /// depth.
        /// </summary>
        [XmlElement("I8", typeof(I8Type))]
        [XmlElement("I16", typeof(I16Type))]
        [XmlElement("I32", typeof(I32Type))]
        [XmlElement("U8", typeof(U8Type))]
        [XmlElement("U16", typeof(U16Type))]
        [XmlElement("U32", typeof(U32Type))]
        [XmlElement("SGL", typeof(SGLType))]
        [XmlElement("DBL", typeof(DBLType))]
        [XmlElement("EXT", typeof(EXTType))]
        [XmlElement("CSG", typeof(CSGType))]
        [XmlElement("CDB", typeof(CDBType))]
        [XmlElement("CXT", typeof(CXTType))]
        [XmlElement("Boolean", typeof(BooleanType))]
        [XmlElement("String", typeof(StringType))]
        [XmlElement("Path", typeof(PathType))]
        [XmlElement("Refnum", typeof(RefnumType))]
        [XmlElement("DAQChannel", typeof(DAQChannelType))]
        [XmlElement("EB", typeof(EBType))]
        [XmlElement("EW", typeof(EWType))]
        [XmlElement("EL", typeof(ELType))]
        [XmlElement("Array", typeof(ArrayType))]
        [XmlElement("Cluster", typeof(ClusterType))]
        [XmlElement("LvVariant", typeof(LvVariantType))]
        [XmlElement("WDT", typeof(WDTType))]
        public object[] Items;
    }

    /// <summary>
    /// A variant element: a Name plus the values it carries, read through the same Items mapping as
    /// the root.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class LvVariantType
    {
        public string Name;
        [XmlElement("I8", typeof(I8Type))]
        [XmlElement("I16", typeof(I16Type))]
        [XmlElement("I32", typeof(I32Type))]
        [XmlElement("U8", typeof(U8Type))]
        [XmlElement("U16", typeof(U16Type))]
        [XmlElement("U32", typeof(U32Type))]
        [XmlElement("SGL", typeof(SGLType))]
        [XmlElement("DBL", typeof(DBLType))]
        [XmlElement("EXT", typeof(EXTType))]
        [XmlElement("CSG", typeof(CSGType))]
        [XmlElement("CDB", typeof(CDBType))]
        [XmlElement("CXT", typeof(CXTType))]
        [XmlElement("Boolean", typeof(BooleanType))]
        [XmlElement("String", typeof(StringType))]
        [XmlElement("Path", typeof(PathType))]
        [XmlElement("Refnum", typeof(RefnumType))]
        [XmlElement("DAQChannel", typeof(DAQChannelType))]
        [XmlElement("EB", typeof(EBType))]
        [XmlElement("EW", typeof(EWType))]
        [XmlElement("EL", typeof(ELType))]
        [XmlElement("Array", typeof(ArrayType))]
        [XmlElement("Cluster", typeof(ClusterType))]
        [XmlElement("LvVariant", typeof(LvVariantType))]
        [XmlElement("WDT", typeof(WDTType))]
        public object[] Items;
    }

    /// <summary>
    /// A waveform element. Unlike the other containers it has no Items list, and its content is
    /// read only through one Cluster child.
    /// </summary>
    [XmlType(Namespace = LVDataRootType.LabViewNamespace)]
    public class WDTType
    {
        public string Name;
        /// <summary>
        /// Left null when the element has no Cluster child.
        /// </summary>
        public ClusterType Cluster;
    }
}
