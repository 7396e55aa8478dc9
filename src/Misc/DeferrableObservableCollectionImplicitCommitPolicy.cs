/*
 * Enum with two values, Allowed and Prohibited, that names an implicit commit policy.
 */
namespace SOLVOFEN.NetExtension.Misc;

public enum DeferrableObservableCollectionImplicitCommitPolicy
{
    Allowed, Prohibited
}
