// Stand-in for pugixml's xml_document (the C++ XML parser) and its destructor. Nothing in the
// library loads a document yet: the document holds nothing, and its destructor has nothing to
// release.
namespace pugi
{
    internal struct xml_document
    {
    }
}

namespace CalviNix
{
    internal partial class NativeModule
    {
        unsafe internal static void pugi_xml_document___pugi_xml_document(pugi.xml_document* documentP)
        {
        }
    }
}
