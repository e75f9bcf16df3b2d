/*
 * Builds a regular-expression pattern that matches a word whatever its letter case, full-width or
 * half-width form, or hiragana or katakana spelling. The constructor fills a table that maps each
 * known character to an alternation group of its equivalent forms. Get rewrites a word one
 * character at a time, replacing each character found in the table with its group. Every member of
 * a group maps to that same group, so the pattern comes out the same whichever form the word was
 * typed in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

class RegexpGenerator
{
	/// <summary>
	/// Keys are single characters and values are parenthesized alternations such as "(a|A|ａ|Ａ)";
	/// because the field is public, entries added or replaced later change what Get produces.
	/// </summary>
	public Dictionary<char, string> words;
	
	/// <summary>
	/// Each assignment goes through the indexer, which adds or overwrites, so a repeated key would
	/// keep its last value rather than throw.
	/// </summary>
	public RegexpGenerator () {
		words = new Dictionary <char, string> ();
		
		// 英字
		words ['a'] = "(a|A|ａ|Ａ)";
		// Each Latin letter has four keys, its ASCII and full-width forms in both cases, so "a",
		// "A", "ａ" and "Ａ" in a word all produce the same group.
		words ['A'] = "(a|A|ａ|Ａ)";
		words ['ａ'] = "(a|A|ａ|Ａ)";
		words ['Ａ'] = "(a|A|ａ|Ａ)";
		
		words ['b'] = "(b|B|ｂ|Ｂ)";
		words ['B'] = "(b|B|ｂ|Ｂ)";
		words ['ｂ'] = "(b|B|ｂ|Ｂ)";
		words ['Ｂ'] = "(b|B|ｂ|Ｂ)";
		
		words ['c'] = "(c|C|ｃ|Ｃ)";
		words ['C'] = "(c|C|ｃ|Ｃ)";
		words ['ｃ'] = "(c|C|ｃ|Ｃ)";
		words ['Ｃ'] = "(c|C|ｃ|Ｃ)";
		
		words ['d'] = "(d|D|ｄ|Ｄ)";
		words ['D'] = "(d|D|ｄ|Ｄ)";
		words ['ｄ'] = "(d|D|ｄ|Ｄ)";
		words ['Ｄ'] = "(d|D|ｄ|Ｄ)";
		
		words ['e'] = "(e|E|ｅ|Ｅ)";
		words ['E'] = "(e|E|ｅ|Ｅ)";
		words ['ｅ'] = "(e|E|ｅ|Ｅ)";
		words ['Ｅ'] = "(e|E|ｅ|Ｅ)";
		
		words ['f'] = "(f|F|ｆ|Ｆ)";
		words ['F'] = "(f|F|ｆ|Ｆ)";
		words ['ｆ'] = "(f|F|ｆ|Ｆ)";
		words ['Ｆ'] = "(f|F|ｆ|Ｆ)";
		
		words ['g'] = "(g|G|ｇ|Ｇ)";
		words ['G'] = "(g|G|ｇ|Ｇ)";
		words ['ｇ'] = "(g|G|ｇ|Ｇ)";
		words ['Ｇ'] = "(g|G|ｇ|Ｇ)";
		
		words ['h'] = "(h|H|ｈ|Ｈ)";
		words ['H'] = "(h|H|ｈ|Ｈ)";
		words ['ｈ'] = "(h|H|ｈ|Ｈ)";
		words ['Ｈ'] = "(h|H|ｈ|Ｈ)";
		
		words ['i'] = "(i|I|ｉ|Ｉ)";
		words ['I'] = "(i|I|ｉ|Ｉ)";
		words ['ｉ'] = "(i|I|ｉ|Ｉ)";
		words ['Ｉ'] = "(i|I|ｉ|Ｉ)";
		
		words ['j'] = "(j|J|ｊ|Ｊ)";
		words ['J'] = "(j|J|ｊ|Ｊ)";
		words ['ｊ'] = "(j|J|ｊ|Ｊ)";
		words ['Ｊ'] = "(j|J|ｊ|Ｊ)";
		
		words ['k'] = "(k|K|ｋ|Ｋ)";
		words ['K'] = "(k|K|ｋ|Ｋ)";
		words ['ｋ'] = "(k|K|ｋ|Ｋ)";
		words ['Ｋ'] = "(k|K|ｋ|Ｋ)";
		
		words ['l'] = "(l|L|ｌ|Ｌ)";
		words ['L'] = "(l|L|ｌ|Ｌ)";
		words ['ｌ'] = "(l|L|ｌ|Ｌ)";
		words ['Ｌ'] = "(l|L|ｌ|Ｌ)";

		// A group lists alternatives, so "(m|M|ｍ|Ｍ)" matches exactly one character in any of the
		// four forms.
		words ['m'] = "(m|M|ｍ|Ｍ)";
		words ['M'] = "(m|M|ｍ|Ｍ)";
		words ['ｍ'] = "(m|M|ｍ|Ｍ)";
		words ['Ｍ'] = "(m|M|ｍ|Ｍ)";
		
		words ['n'] = "(n|N|ｎ|Ｎ)";
		words ['N'] = "(n|N|ｎ|Ｎ)";
		words ['ｎ'] = "(n|N|ｎ|Ｎ)";
		words ['Ｎ'] = "(n|N|ｎ|Ｎ)";
		
		words ['o'] = "(o|O|ｏ|Ｏ)";
		words ['O'] = "(o|O|ｏ|Ｏ)";
		words ['ｏ'] = "(o|O|ｏ|Ｏ)";
		words ['Ｏ'] = "(o|O|ｏ|Ｏ)";
		
		words ['p'] = "(p|P|ｐ|Ｐ)";
		words ['P'] = "(p|P|ｐ|Ｐ)";
		words ['ｐ'] = "(p|P|ｐ|Ｐ)";
		words ['Ｐ'] = "(p|P|ｐ|Ｐ)";
		
		words ['q'] = "(q|Q|ｑ|Ｑ)";
		words ['Q'] = "(q|Q|ｑ|Ｑ)";
		words ['ｑ'] = "(q|Q|ｑ|Ｑ)";
		words ['Ｑ'] = "(q|Q|ｑ|Ｑ)";
		
		words ['r'] = "(r|R|ｒ|Ｒ)";
		words ['R'] = "(r|R|ｒ|Ｒ)";
		words ['ｒ'] = "(r|R|ｒ|Ｒ)";
		words ['Ｒ'] = "(r|R|ｒ|Ｒ)";
		
		words ['s'] = "(s|S|ｓ|Ｓ)";
		words ['S'] = "(s|S|ｓ|Ｓ)";
		words ['ｓ'] = "(s|S|ｓ|Ｓ)";
		words ['Ｓ'] = "(s|S|ｓ|Ｓ)";
		
		words ['t'] = "(t|T|ｔ|Ｔ)";
		words ['T'] = "(t|T|ｔ|Ｔ)";
		words ['ｔ'] = "(t|T|ｔ|Ｔ)";
		words ['Ｔ'] = "(t|T|ｔ|Ｔ)";
		
		words ['u'] = "(u|U|ｕ|Ｕ)";
		words ['U'] = "(u|U|ｕ|Ｕ)";
		words ['ｕ'] = "(u|U|ｕ|Ｕ)";
		words ['Ｕ'] = "(u|U|ｕ|Ｕ)";
		
		words ['v'] = "(v|V|ｖ|Ｖ)";
		words ['V'] = "(v|V|ｖ|Ｖ)";
		words ['ｖ'] = "(v|V|ｖ|Ｖ)";
		words ['Ｖ'] = "(v|V|ｖ|Ｖ)";
		
		words ['w'] = "(w|W|ｗ|Ｗ)";
		words ['W'] = "(w|W|ｗ|Ｗ)";
		words ['ｗ'] = "(w|W|ｗ|Ｗ)";
		words ['Ｗ'] = "(w|W|ｗ|Ｗ)";
		
		words ['x'] = "(x|X|ｘ|Ｘ)";
		words ['X'] = "(x|X|ｘ|Ｘ)";
		words ['ｘ'] = "(x|X|ｘ|Ｘ)";
		words ['Ｘ'] = "(x|X|ｘ|Ｘ)";
		
		words ['y'] = "(y|Y|ｙ|Ｙ)";
		words ['Y'] = "(y|Y|ｙ|Ｙ)";
		words ['ｙ'] = "(y|Y|ｙ|Ｙ)";
		words ['Ｙ'] = "(y|Y|ｙ|Ｙ)";
		
		words ['z'] = "(z|Z|ｚ|Ｚ)";
		words ['Z'] = "(z|Z|ｚ|Ｚ)";
		words ['ｚ'] = "(z|Z|ｚ|Ｚ)";
		words ['Ｚ'] = "(z|Z|ｚ|Ｚ)";
		
		// 全角カタカナ
		words ['ア'] = "(ア|ｱ|あ)";
		// Basic kana take three keys each, for the full-width katakana, half-width katakana and
		// hiragana forms, so "ｱ" and "あ" both expand to "(ア|ｱ|あ)".
		words ['ｱ'] = "(ア|ｱ|あ)";
		words ['あ'] = "(ア|ｱ|あ)";
		
		words ['イ'] = "(イ|ｲ|い)";
		words ['ｲ'] = "(イ|ｲ|い)";
		words ['い'] = "(イ|ｲ|い)";
		
		words ['ウ'] = "(ウ|ｳ|う)";
		words ['ｳ'] = "(ウ|ｳ|う)";
		words ['う'] = "(ウ|ｳ|う)";
		
		words ['エ'] = "(エ|ｴ|え)";
		words ['ｴ'] = "(エ|ｴ|え)";
		words ['え'] = "(エ|ｴ|え)";
		
		words ['オ'] = "(オ|ｵ|お)";
		words ['ｵ'] = "(オ|ｵ|お)";
		words ['お'] = "(オ|ｵ|お)";
		
		words ['カ'] = "(カ|ｶ|か)";
		words ['ｶ'] = "(カ|ｶ|か)";
		words ['か'] = "(カ|ｶ|か)";
		
		words ['キ'] = "(キ|ｷ|き)";
		words ['ｷ'] = "(キ|ｷ|き)";
		words ['き'] = "(キ|ｷ|き)";
		
		words ['ク'] = "(ク|ｸ|く)";
		words ['ｸ'] = "(ク|ｸ|く)";
		words ['く'] = "(ク|ｸ|く)";
		
		words ['ケ'] = "(ケ|ｹ|け)";
		words ['ｹ'] = "(ケ|ｹ|け)";
		words ['け'] = "(ケ|ｹ|け)";
		
		words ['コ'] = "(コ|ｺ|こ)";
		words ['ｺ'] = "(コ|ｺ|こ)";
		words ['こ'] = "(コ|ｺ|こ)";
		
		words ['サ'] = "(サ|ｻ|さ)";
		words ['ｻ'] = "(サ|ｻ|さ)";
		words ['さ'] = "(サ|ｻ|さ)";
		
		words ['シ'] = "(シ|ｼ|し)";
		words ['ｼ'] = "(シ|ｼ|し)";
		words ['し'] = "(シ|ｼ|し)";
		
		words ['ス'] = "(ス|ｽ|す)";
		words ['ｽ'] = "(ス|ｽ|す)";
		words ['す'] = "(ス|ｽ|す)";
		
		words ['セ'] = "(セ|ｾ|せ)";
		words ['ｾ'] = "(セ|ｾ|せ)";
		words ['せ'] = "(セ|ｾ|せ)";
		
		words ['ソ'] = "(ソ|ｿ|そ)";
		words ['ｿ'] = "(ソ|ｿ|そ)";
		words ['そ'] = "(ソ|ｿ|そ)";
		
		words ['タ'] = "(タ|ﾀ|た)";
		words ['ﾀ'] = "(タ|ﾀ|た)";
		words ['た'] = "(タ|ﾀ|た)";
		
		words ['チ'] = "(チ|ﾁ|ち)";
		words ['ﾁ'] = "(チ|ﾁ|ち)";
		words ['ち'] = "(チ|ﾁ|ち)";
		
		words ['ツ'] = "(ツ|ﾂ|つ)";
		words ['ﾂ'] = "(ツ|ﾂ|つ)";
		words ['つ'] = "(ツ|ﾂ|つ)";
		
		words ['テ'] = "(テ|ﾃ|て)";
		words ['ﾃ'] = "(テ|ﾃ|て)";
		words ['て'] = "(テ|ﾃ|て)";
		
		words ['ト'] = "(ト|ﾄ|と)";
		words ['ﾄ'] = "(ト|ﾄ|と)";
		words ['と'] = "(ト|ﾄ|と)";
		
		words ['ナ'] = "(ナ|ﾅ|な)";
		words ['ﾅ'] = "(ナ|ﾅ|な)";
		words ['な'] = "(ナ|ﾅ|な)";
		
		words ['ニ'] = "(ニ|ﾆ|に)";
		words ['ﾆ'] = "(ニ|ﾆ|に)";
		words ['に'] = "(ニ|ﾆ|に)";
		
		words ['ヌ'] = "(ヌ|ﾇ|ぬ)";
		words ['ﾇ'] = "(ヌ|ﾇ|ぬ)";
		words ['ぬ'] = "(ヌ|ﾇ|ぬ)";
		
		words ['ネ'] = "(ネ|ﾈ|ね)";
		words ['ﾈ'] = "(ネ|ﾈ|ね)";
		words ['ね'] = "(ネ|ﾈ|ね)";
		
		words ['ノ'] = "(ノ|ﾉ|の)";
		words ['ﾉ'] = "(ノ|ﾉ|の)";
		words ['の'] = "(ノ|ﾉ|の)";
		
		words ['ハ'] = "(ハ|ﾊ|は)";
		words ['ﾊ'] = "(ハ|ﾊ|は)";
		words ['は'] = "(ハ|ﾊ|は)";
		
		words ['ヒ'] = "(ヒ|ﾋ|ひ)";
		words ['ﾋ'] = "(ヒ|ﾋ|ひ)";
		words ['ひ'] = "(ヒ|ﾋ|ひ)";
		
		words ['フ'] = "(フ|ﾌ|ふ)";
		words ['ﾌ'] = "(フ|ﾌ|ふ)";
		words ['ふ'] = "(フ|ﾌ|ふ)";
		
		words ['ヘ'] = "(ヘ|ﾍ|へ)";
		words ['ﾍ'] = "(ヘ|ﾍ|へ)";
		words ['へ'] = "(ヘ|ﾍ|へ)";
		
		words ['ホ'] = "(ホ|ﾎ|ほ)";
		words ['ﾎ'] = "(ホ|ﾎ|ほ)";
		words ['ほ'] = "(ホ|ﾎ|ほ)";
		
		words ['マ'] = "(マ|ﾏ|ま)";
		words ['ﾏ'] = "(マ|ﾏ|ま)";
		words ['ま'] = "(マ|ﾏ|ま)";
		
		words ['ミ'] = "(ミ|ﾐ|み)";
		words ['ﾐ'] = "(ミ|ﾐ|み)";
		words ['み'] = "(ミ|ﾐ|み)";
		
		words ['ム'] = "(ム|ﾑ|む)";
		words ['ﾑ'] = "(ム|ﾑ|む)";
		words ['む'] = "(ム|ﾑ|む)";
		
		words ['メ'] = "(メ|ﾒ|め)";
		words ['ﾒ'] = "(メ|ﾒ|め)";
		words ['め'] = "(メ|ﾒ|め)";
		
		words ['モ'] = "(モ|ﾓ|も)";
		words ['ﾓ'] = "(モ|ﾓ|も)";
		words ['も'] = "(モ|ﾓ|も)";
		
		words ['ヤ'] = "(ヤ|ﾔ|や)";
		words ['ﾔ'] = "(ヤ|ﾔ|や)";
		words ['や'] = "(ヤ|ﾔ|や)";
		
		words ['ユ'] = "(ユ|ﾕ|ゆ)";
		words ['ﾕ'] = "(ユ|ﾕ|ゆ)";
		words ['ゆ'] = "(ユ|ﾕ|ゆ)";
		
		words ['ヨ'] = "(ヨ|ﾖ|よ)";
		words ['ﾖ'] = "(ヨ|ﾖ|よ)";
		words ['よ'] = "(ヨ|ﾖ|よ)";
		
		words ['ラ'] = "(ラ|ﾗ|ら)";
		words ['ﾗ'] = "(ラ|ﾗ|ら)";
		words ['ら'] = "(ラ|ﾗ|ら)";
		
		words ['リ'] = "(リ|ﾘ|り)";
		words ['ﾘ'] = "(リ|ﾘ|り)";
		words ['り'] = "(リ|ﾘ|り)";
		
		words ['ル'] = "(ル|ﾙ|る)";
		words ['ﾙ'] = "(ル|ﾙ|る)";
		words ['る'] = "(ル|ﾙ|る)";
		
		words ['レ'] = "(レ|ﾚ|れ)";
		words ['ﾚ'] = "(レ|ﾚ|れ)";
		words ['れ'] = "(レ|ﾚ|れ)";
		
		words ['ロ'] = "(ロ|ﾛ|ろ)";
		words ['ﾛ'] = "(ロ|ﾛ|ろ)";
		words ['ろ'] = "(ロ|ﾛ|ろ)";
		
		words ['ワ'] = "(ワ|ﾜ|わ)";
		words ['ﾜ'] = "(ワ|ﾜ|わ)";
		words ['わ'] = "(ワ|ﾜ|わ)";
		
		words ['ヲ'] = "(ヲ|ｦ|を)";
		words ['ｦ'] = "(ヲ|ｦ|を)";
		words ['を'] = "(ヲ|ｦ|を)";
		
		words ['ン'] = "(ン|ﾝ|ん)";
		words ['ﾝ'] = "(ン|ﾝ|ん)";
		words ['ん'] = "(ン|ﾝ|ん)";

		// 全角濁音
		words ['ガ'] = "(ガ|ｶﾞ|が)";
		// A half-width voiced kana is two characters, a base plus a separate voicing mark, so it
		// cannot be a char key. Only the full-width katakana and hiragana forms are keys, while
		// the group still lists the two-character half-width spelling as one alternative.
		words ['が'] = "(ガ|ｶﾞ|が)";
		
		words ['ギ'] = "(ギ|ｷﾞ|ぎ)";
		words ['ぎ'] = "(ギ|ｷﾞ|ぎ)";
		
		words ['グ'] = "(グ|ｸﾞ|ぐ)";
		words ['ぐ'] = "(グ|ｸﾞ|ぐ)";
		
		words ['ゲ'] = "(ゲ|ｹﾞ|げ)";
		words ['げ'] = "(ゲ|ｹﾞ|げ)";
		
		words ['ゴ'] = "(ゴ|ｺﾞ|ご)";
		words ['ご'] = "(ゴ|ｺﾞ|ご)";
		
		words ['ザ'] = "(ザ|ｻﾞ|ざ)";
		words ['ざ'] = "(ザ|ｻﾞ|ざ)";
		
		words ['ジ'] = "(ジ|ｼﾞ|じ)";
		words ['じ'] = "(ジ|ｼﾞ|じ)";
		
		words ['ズ'] = "(ズ|ｽﾞ|ず)";
		words ['ず'] = "(ズ|ｽﾞ|ず)";
				
		words ['ゼ'] = "(ゼ|ｾﾞ|ぜ)";
		words ['ぜ'] = "(ゼ|ｾﾞ|ぜ)";
				
		words ['ゾ'] = "(ゾ|ｿﾞ|ぞ)";
		words ['ぞ'] = "(ゾ|ｿﾞ|ぞ)";
				
		// Because the alternatives sit inside a group, the two-character "ﾀﾞ" must match in full
		// as one alternative; "(ダ|ﾀﾞ|だ)" matches "ダ", "ﾀﾞ" or "だ".
		words ['ダ'] = "(ダ|ﾀﾞ|だ)";
		words ['だ'] = "(ダ|ﾀﾞ|だ)";
				
		words ['ヂ'] = "(ヂ|ﾁﾞ|ぢ)";
		words ['ぢ'] = "(ヂ|ﾁﾞ|ぢ)";
				
		words ['ヅ'] = "(ヅ|ﾂﾞ|づ)";
		words ['づ'] = "(ヅ|ﾂﾞ|づ)";
				
		words ['デ'] = "(デ|ﾃﾞ|で)";
		words ['で'] = "(デ|ﾃﾞ|で)";
				
		words ['ド'] = "(ド|ﾄﾞ|ど)";
		words ['ど'] = "(ド|ﾄﾞ|ど)";
				
		words ['バ'] = "(バ|ﾊﾞ|ば)";
		words ['ば'] = "(バ|ﾊﾞ|ば)";
				
		words ['ビ'] = "(ビ|ﾋﾞ|び)";
		words ['び'] = "(ビ|ﾋﾞ|び)";
				
		words ['ブ'] = "(ブ|ﾌﾞ|ぶ)";
		words ['ぶ'] = "(ブ|ﾌﾞ|ぶ)";
				
		words ['ベ'] = "(ベ|ﾍﾞ|べ)";
		words ['べ'] = "(ベ|ﾍﾞ|べ)";
				
		words ['ボ'] = "(ボ|ﾎﾞ|ぼ)";
		words ['ぼ'] = "(ボ|ﾎﾞ|ぼ)";
				
		// The semi-voiced row follows the same two-key rule, with its half-width form spelled as a
		// base plus its own mark.
		words ['パ'] = "(パ|ﾊﾟ|ぱ)";
		words ['ぱ'] = "(パ|ﾊﾟ|ぱ)";
				
		words ['ピ'] = "(ピ|ﾋﾟ|ぴ)";
		words ['ぴ'] = "(ピ|ﾋﾟ|ぴ)";
				
		words ['プ'] = "(プ|ﾌﾟ|ぷ)";
		words ['ぷ'] = "(プ|ﾌﾟ|ぷ)";
				
		words ['ペ'] = "(ペ|ﾍﾟ|ぺ)";
		words ['ぺ'] = "(ペ|ﾍﾟ|ぺ)";
				
		words ['ポ'] = "(ポ|ﾎﾟ|ぽ)";
		words ['ぽ'] = "(ポ|ﾎﾟ|ぽ)";
		 		
		// 全角記号
		words ['ｰ'] = "(ｰ|-|ー|―)";
		// Four dash-like characters share one group, so any of them in a word matches any other;
		// outside a character class '-' is a plain character in a regular expression and needs no
		// escaping.
		words ['-'] = "(ｰ|-|ー|―)";
		words ['ー'] = "(ｰ|-|ー|―)";
		words ['―'] = "(ｰ|-|ー|―)";
		
		// 全角数字
		words ['0'] = "(0|０)";
		// Digits map the ASCII and full-width forms to each other, and with no case or kana
		// variants each group has two members.
		words ['０'] = "(0|０)";
		
		words ['1'] = "(1|１)";
		words ['１'] = "(1|１)";
		
		words ['2'] = "(2|２)";
		words ['２'] = "(2|２)";
		
		words ['3'] = "(3|３)";
		words ['３'] = "(3|３)";
		
		words ['4'] = "(4|４)";
		words ['４'] = "(4|４)";
		
		words ['5'] = "(5|５)";
		words ['５'] = "(5|５)";
		
		words ['6'] = "(6|６)";
		words ['６'] = "(6|６)";
		
		words ['7'] = "(7|７)";
		words ['７'] = "(7|７)";
		
		words ['8'] = "(8|８)";
		words ['８'] = "(8|８)";
		
		words ['9'] = "(9|９)";
		words ['９'] = "(9|９)";
				
		// 全角カタカナ
		words ['ァ'] = "(ァ|ｧ|ぁ)";
		// Small kana form their own groups, so "ぁ" matches "ァ" and "ｧ" but never the full-size
		// "ア".
		words ['ｧ'] = "(ァ|ｧ|ぁ)";
		words ['ぁ'] = "(ァ|ｧ|ぁ)";
		
		words ['ィ'] = "(ィ|ｨ|ぃ)";
		words ['ｨ'] = "(ィ|ｨ|ぃ)";
		words ['ぃ'] = "(ィ|ｨ|ぃ)";
		
		words ['ゥ'] = "(ゥ|ｩ|ぅ)";
		words ['ｩ'] = "(ゥ|ｩ|ぅ)";
		words ['ぅ'] = "(ゥ|ｩ|ぅ)";
		
		words ['ェ'] = "(ェ|ｪ|ぇ)";
		words ['ｪ'] = "(ェ|ｪ|ぇ)";
		words ['ぇ'] = "(ェ|ｪ|ぇ)";
		
		words ['ォ'] = "(ォ|ｫ|ぉ)";
		words ['ｫ'] = "(ォ|ｫ|ぉ)";
		words ['ぉ'] = "(ォ|ｫ|ぉ)";
		
		words ['ャ'] = "(ャ|ｬ|ゃ)";
		words ['ｬ'] = "(ャ|ｬ|ゃ)";
		words ['ゃ'] = "(ャ|ｬ|ゃ)";
		
		words ['ュ'] = "(ュ|ｭ|ゅ)";
		words ['ｭ'] = "(ュ|ｭ|ゅ)";
		words ['ゅ'] = "(ュ|ｭ|ゅ)";
		
		words ['ョ'] = "(ョ|ｮ|ょ)";
		words ['ｮ'] = "(ョ|ｮ|ょ)";
		words ['ょ'] = "(ョ|ｮ|ょ)";
		
		// The small tsu row ends the table; any character not added above, such as a kanji, has no
		// key.
		words ['ッ'] = "(ッ|ｯ|っ)";
		words ['ｯ'] = "(ッ|ｯ|っ)";
		words ['っ'] = "(ッ|ｯ|っ)";
	}
	
	/// <summary>
	/// Returns the pattern for word; for example, "aｶ1" becomes "(a|A|ａ|Ａ)(カ|ｶ|か)(1|１)". An empty
	/// word gives an empty pattern, and a null word throws when its Length is read.
	/// </summary>
	public string Get (string word) {
		StringBuilder rexStr = new StringBuilder ();
		char w;
		string tmpWord = word;

		// Works on single UTF-16 code units, which matches the char keys of the table.
		for (int i = 0; i < tmpWord.Length; ++i) {
			w = tmpWord [i];
			// A character found in the table is replaced by its whole group, never by a single
			// chosen form.
			if (words.ContainsKey (w)) {
				rexStr.Append (words [w]);
			} else {
				// Characters with no key, such as kanji or spaces, are copied as they are.
				rexStr.Append (w);
			}
		}
		return rexStr.ToString ();
	}

}
