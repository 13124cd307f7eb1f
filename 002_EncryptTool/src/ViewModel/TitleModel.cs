/*
 * Holds one language's header labels together with fixed contact values. The label properties come
 * from the constructor, and ProductService supplies one set per language. Each _Value property
 * returns the same constant text whatever the language.
 */
namespace EncryptTool.ViewModel
{
    public class TitleModel
    {
        public string Developer { get; set; }

        public string Developer_Value { get => "Sample Software Co., Ltd."; }

        public string WebSite { get; set; }

        public string WebSite_Value { get => "https://www.encrypt-apps.example/cn"; }

        public string Email { get; set; }

        public string Email_Value { get => "windows-support@encrypt-apps.example"; }

        public string Phone { get; set; }

        public string Phone_Value { get => "+00 000 0000 0000"; }

        public string PrivacyPolicy { get; set; }

        public string UserAgreement { get; set; }

        public string OurProducts { get; set; }

        public string PrivacyPolicy_Value { get => "https://www.encrypt-apps.example/moreapps/privacy_policy/encryption/policy_cn.html"; }

        public string UserAgreement_Value { get => "https://www.encrypt-apps.example/protocol/recorder/protocol_cn.html"; }

        /// <summary>
        /// Parameters are positional, and ProductService passes them in this order, so reordering
        /// them here changes which label lands in which property.
        /// </summary>
        public TitleModel(string developer,
            string website,
            string email,
            string phone,
            string privacyPolicy,
            string userAgreement, string ourProducts)
        {
            this.Developer = developer;
            this.WebSite = website;
            this.Email = email;
            this.Phone = phone;
            this.PrivacyPolicy = privacyPolicy;
            this.UserAgreement = userAgreement;
            this.OurProducts = ourProducts;
        }
    }
}
