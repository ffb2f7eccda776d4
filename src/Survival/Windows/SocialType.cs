/*
 * Kinds of social link. CommonSocial is the default zero value.
 */
namespace Survival.Windows
{
    public enum SocialType
    {
        CommonSocial,
        Instagram,
        Telegram
    }
}
