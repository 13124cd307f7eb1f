/*
 * Supplies localized header labels. A static constructor fills a dictionary of TitleModel
 * instances keyed by two-letter language code, and GetTitleModel returns the stored instance for a
 * code. The dictionary is built once, before first use, and nothing here changes it afterwards, so
 * every caller passing the same code gets the same shared object.
 */
using System.Collections.Generic;

namespace EncryptTool.ViewModel
{
    public class ProductService
    {
        /// <summary>
        /// Holds eleven entries, keyed zh, en, fr, de, vi, pt, ru, ja, es, ko and th, with one
        /// TitleModel each.
        /// </summary>
        private static Dictionary<string, TitleModel> _companyInformationDictionary;
        static ProductService()
        {
            _companyInformationDictionary = new Dictionary<string, TitleModel>();

            // Arguments follow the TitleModel constructor order: developer, website, email, phone,
            // privacy policy, user agreement, our products. A new language needs a line here and,
            // for product text, a matching culture name in MainViewModel's list.
            _companyInformationDictionary.Add("zh", new TitleModel("开发者", "产品官网", "邮箱", "电话", "隐私政策", "用户协议", "我们的产品"));

            _companyInformationDictionary.Add("en", new TitleModel("Developer", "Product official website", "Mailbox", "Phone", "Privacy Policy", "User Agreement", "Our products"));

            _companyInformationDictionary.Add("fr", new TitleModel("Les développeurs", "Site officiel du produit", "Boites aux lettres", "Téléphone", "Politique de confidentialité", "Accord de l'utilisateur", "Nos produits"));

            _companyInformationDictionary.Add("de", new TitleModel("Entwickler", "Produkt offizielle Website", "Briefkasten", "Telefon", "Datenschutz-Bestimmungen", "Nutzungsbedingungen", "Unsere Produkte"));

            _companyInformationDictionary.Add("vi", new TitleModel("Nhà phát triển", "Trang web chính thức của sản phẩm", "Hộp thư", "Điện thoại", "Chính sách bảo mật", "sự thỏa thuận của người dùng", "Sản phẩm của chúng tôi"));

            _companyInformationDictionary.Add("pt", new TitleModel("Desenvolvedores", "Site oficial do produto", "Caixa de correio", "telefone", "Política de Privacidade", "Termo de Acordo do Usuário", "Nossos produtos"));

            _companyInformationDictionary.Add("ru", new TitleModel("Разработчики", "Официальный сайт продукта", "Почтовый ящик", "Телефон", "политика конфиденциальности", "Пользовательское Соглашение", "Наши продукты"));

            _companyInformationDictionary.Add("ja", new TitleModel("開発者", "製品公式サイト", "メールボックス", "電話", "個人情報保護方針", "ユーザー規約", "当社の製品"));

            _companyInformationDictionary.Add("es", new TitleModel("Desarrolladores", "Sitio web oficial del producto", "Buzón", "Teléfono", "Política de privacidad", "Acuerdo del Usuario", "Nuestros productos"));

            _companyInformationDictionary.Add("ko", new TitleModel("개발자", "제품 공식 웹 사이트", "사서함", "전화", "개인 정보 정책", "사용자 동의", "우리의 제품"));

            _companyInformationDictionary.Add("th", new TitleModel("นักพัฒนา", "เว็บไซต์อย่างเป็นทางการของผลิตภัณฑ์", "ตู้จดหมาย", "โทรศัพท์", "นโยบายความเป็นส่วนตัว", "ข้อตกลงการใช้", "ผลิตภัณฑ์ของเรา"));
        }

        /// <summary>
        /// The code must exactly match a key above, including case. The indexer throws
        /// KeyNotFoundException for any other string and ArgumentNullException for null.
        /// </summary>
        public static TitleModel GetTitleModel(string lang)
        {
            return _companyInformationDictionary[lang];
        }
    }
}
