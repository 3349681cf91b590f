/*
 * Four member states; with no explicit values they number 0 to 3.
 */
namespace orztools_update
{
    enum MemberState
    {
        None,
        NoChange,
        Changed,
        Inserted
    }
}
