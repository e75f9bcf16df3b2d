/*
 * Defines a skill as read from the global G.skillParamHolder table: Skill's constructor pulls each
 * column of the skill's row by position into read-only properties, with two SkillEffectParam
 * blocks for its effects. The skill category alone comes from the skill ID through NyIDParser
 * rather than from the table. Helper properties give the name without line breaks and the mark
 * class with special variants folded in, and DebugLog writes the fields, including both effect
 * blocks, as one log line.
 */
using LANRIVEX.Task;
using LANRIVEX.Units;
namespace LANRIVEX.Tables
{
    /// <summary>
    /// One effect block of a skill, filled column by column by the Skill constructor; both blocks
    /// of a skill share this layout.
    /// </summary>
    public class SkillEffectParam
    {
        public SkillEffectParam() { }

        /// <summary>
        /// 効果タイプ
        /// </summary>
        public eEFFECTTYPE effect_type { get; set; }
        /// <summary>
        /// 基礎数値
        /// </summary>
        public ushort power { get; set; }
        /// <summary>
        /// 対象タイプ
        /// </summary>
        public eTARGETTYPE target_type { get; set; }
        /// <summary>
        /// 対象サブタイプ
        /// </summary>
        public byte target_sub_type { get; set; }
        /// <summary>
        /// 最大命中数
        /// </summary>
        public byte max_hit { get; set; }
        /// <summary>
        /// 命中数の標準偏差
        /// </summary>
        public byte accuracy { get; set; }
        /// <summary>
        /// 会心発生率
        /// </summary>
        public byte critical_ratio { get; set; }
        /// <summary>
        /// 会心被ダメ倍率
        /// </summary>
        public ushort critical_damage_ratio { get; set; }
        /// <summary>
        /// 増加行動回数
        /// </summary>
        public byte action_count { get; set; }
        /// <summary>
        /// 追加行動確率
        /// </summary>
        public byte additional_action_probability { get; set; }

        /// <summary>
        /// 状態異常ダメージ
        /// </summary>
        public eSTATUSDAMAGETYPE status_damage_type { get; set; }
        /// <summary>
        /// 状態異常ダメージ:HPに対しての割合
        /// </summary>
        public ushort status_damage_par { get; set; }
        /// <summary>
        /// ダメージ倍率
        /// </summary>
        public ushort damage_ratio { get; set; }
        /// <summary>
        /// スキルフラグ
        /// </summary>
        public byte skill_flag { get; set; }
        /// <summary>
        /// バフ解除抑制フラグ
        /// </summary>
        public bool buff_uncancel { get { return skill_flag == 1; } }

        /// <summary>
        /// Builds a comma-separated name:value line used by Skill.DebugLog; skill_flag is not
        /// printed itself, only buff_uncancel, which is true only when the flag is exactly 1, so a
        /// flag of 2 prints False.
        /// </summary>
        public override string ToString()
        {
            string temp = string.Empty;

            temp += "effect_type:" + effect_type + ",";
            temp += "power:" + power + ",";
            temp += "target_type:" + target_type + ",";
            temp += "target_sub_type:" + target_sub_type + ",";
            temp += "max_hit:" + max_hit + ",";
            temp += "accuracy:" + accuracy + ",";
            temp += "critical_ratio:" + critical_ratio + ",";
            temp += "critical_damage_ratio:" + critical_damage_ratio + ",";
            temp += "action_count:" + action_count + ",";
            temp += "additional_action_probability:" + additional_action_probability + ",";
            temp += "status_damage_type:" + status_damage_type + ",";
            temp += "status_damage_par:" + status_damage_par + ",";
            temp += "damage_ratio:" + damage_ratio + ",";
            temp += "buff_uncancel:" + buff_uncancel;
            return temp;
        }
    }

    /// <summary>
    /// Static data for one skill ID; setters are protected, so outside a subclass the values stay
    /// as the constructor set them.
    /// </summary>
    public class Skill
    {
        /// <summary>
        /// The row for skillId must already be in G.skillParamHolder; each Param call reads the
        /// next column, so the order of reads here is the table's column layout.
        /// </summary>
        public Skill(ushort skillId)
        {
            // Column cursor from 1; after the twelve header reads it is 13, the two effect blocks
            // take columns 13 to 26 and 27 to 40, and the trailing fields take 41 to 59, so
            // inserting, removing or reordering a read shifts every later field.
            var tI = 1;
            {
                // skill_id is also the row key for every Param call below.
                this.skill_id = skillId;

                // Uses the first element NyIDParser returns for the ID; this consumes no table
                // column, so tI is untouched.
                ushort[] tmpA = NyIDParser.SkillBytesFromID(skillId);
                skill_category = (eSKILLCATEGORY)tmpA[0];   //スキルカテゴリ

                // Casting a byte to an enum in C# keeps any value, even one no member names.
                mark_category = (eMARKCATEGORY)G.skillParamHolder.Param<byte>(skillId, tI++);           //マーククラス
                sub_attribute = (eSUBATTRIBUTE)G.skillParamHolder.Param<byte>(skillId, tI++);               //サブ属性
                species = (eSPECIES)G.skillParamHolder.Param<byte>(skillId, tI++);                    //種別
                // Column widths differ: vector_ratio and the two growth table IDs are read as
                // ushort, the other header columns as byte.
                vector_tolerance = G.skillParamHolder.Param<byte>(skillId, tI++);                           //ベクトル許容度
                vector_ratio = G.skillParamHolder.Param<ushort>(skillId, tI++);                             //ベクトルボーナス補正値
                skill_cost = G.skillParamHolder.Param<byte>(skillId, tI++);                                 //スキルコスト
                weight = G.skillParamHolder.Param<byte>(skillId, tI++);                                     //重量
                max_skill_lv = G.skillParamHolder.Param<byte>(skillId, tI++);                               //スキルが取得できる最大LV
                growparam_id = G.skillParamHolder.Param<ushort>(skillId, tI++);                             //取得スキルLV成長値デーブル（秘話レベル1開放も含む）
                bet_growparam_id = G.skillParamHolder.Param<ushort>(skillId, tI++);                         //秘話取得スキルLV成長値デーブル
                sub_effect_condition = (eSUBEFFECTCONDITION)G.skillParamHolder.Param<byte>(skillId, tI++);  //サブ効果発動条件
                tiredness_power = G.skillParamHolder.Param<byte>(skillId, tI++);                            //与えるソウル変化

                // Exactly two effect blocks are read; changing this count moves the column of
                // every field after them.
                effect_param = new SkillEffectParam[2];

                // Each block is a new object, so the two slots share no state.
                for (int i = 0; i < 2; ++i)
                {
                    effect_param[i] = new SkillEffectParam();
                    // Fourteen reads per block; block 0 starts at column 13 and block 1 at column
                    // 27.
                    effect_param[i].effect_type = (eEFFECTTYPE)G.skillParamHolder.Param<byte>(skillId, tI++);
                    effect_param[i].power = G.skillParamHolder.Param<ushort>(skillId, tI++);
                    effect_param[i].target_type = (eTARGETTYPE)G.skillParamHolder.Param<byte>(skillId, tI++);
                    effect_param[i].target_sub_type = G.skillParamHolder.Param<byte>(skillId, tI++);
                    effect_param[i].max_hit = G.skillParamHolder.Param<byte>(skillId, tI++);
                    effect_param[i].accuracy = G.skillParamHolder.Param<byte>(skillId, tI++);
                    effect_param[i].critical_ratio = G.skillParamHolder.Param<byte>(skillId, tI++);
                    effect_param[i].critical_damage_ratio = G.skillParamHolder.Param<ushort>(skillId, tI++);
                    effect_param[i].action_count = G.skillParamHolder.Param<byte>(skillId, tI++);
                    effect_param[i].additional_action_probability = G.skillParamHolder.Param<byte>(skillId, tI++);
                    effect_param[i].status_damage_type = (eSTATUSDAMAGETYPE)G.skillParamHolder.Param<byte>(skillId, tI++);
                    effect_param[i].status_damage_par = G.skillParamHolder.Param<ushort>(skillId, tI++);
                    effect_param[i].damage_ratio = G.skillParamHolder.Param<ushort>(skillId, tI++);
                    // skill_flag is the block's last column and the source of buff_uncancel.
                    effect_param[i].skill_flag = G.skillParamHolder.Param<byte>(skillId, tI++);
                }

                // Column 41, the first after the second effect block.
                motion_id = (eUNITMOTION)G.skillParamHolder.Param<byte>(skillId, tI++);       //モーションID
                // Kept as a raw byte rather than a bool.
                no_rotation = G.skillParamHolder.Param<byte>(skillId, tI++);                        //回転させない
                skill_effect_play_type = G.skillParamHolder.Param<byte>(skillId, tI++);                     //エフェクト再生タイプ
                skill_effect_scaling = G.skillParamHolder.Param<EffectScale>(skillId, tI++);           //スキルエフェクトスケーリング
                skill_origin_part = G.skillParamHolder.Param<byte>(skillId, tI++);          //スキル放出位置
                skill_effect_id_launch = G.skillParamHolder.Param<ushort>(skillId, tI++);                   //発射時のスキルエフェクトID
                skill_effect_id_projectile = G.skillParamHolder.Param<ushort>(skillId, tI++);               //飛翔時のスキルエフェクトID
                skill_effect_id_target = G.skillParamHolder.Param<ushort>(skillId, tI++);                   //ターゲット時のスキルエフェクトID
                skill_effect_id_sub_target = G.skillParamHolder.Param<ushort>(skillId, tI++);               //サブターゲット時のスキルエフェクトID
                skill_effect_id_impact = G.skillParamHolder.Param<ushort>(skillId, tI++);                   //着弾時のスキルエフェクトID
                skill_effect_id_shield = G.skillParamHolder.Param<ushort>(skillId, tI++);                   //盾貫通エフェクトID
                shake_type_launch = (eCAMERASHAKE)G.skillParamHolder.Param<byte>(skillId, tI++);              //発射時カメラシェイクタイプ
                shake_type_impact = (eCAMERASHAKE)G.skillParamHolder.Param<byte>(skillId, tI++);              //着弾時カメラシェイクタイプ
                sound_id = G.skillParamHolder.Param<ushort>(skillId, tI++);                                 //SoundID
                sound_priority = G.skillParamHolder.Param<byte>(skillId, tI++);                             //サウンド優先度
                sound_wait = G.skillParamHolder.Param<byte>(skillId, tI++);                                 //指定秒数待ってから鳴らす
                // The last three columns, 57 to 59, are strings; the name may contain line breaks,
                // which oneLineSkillName strips.
                skill_name_str_id = G.skillParamHolder.Param<string>(skillId, tI++);                        //スキル名
                skill_desc_str_id = G.skillParamHolder.Param<string>(skillId, tI++);                        //その他
                skill_simple_str_id = G.skillParamHolder.Param<string>(skillId, tI++);                      //簡易説明文
            }
        }

        /// <summary>スキルID</summary>
        public ushort skill_id { get; protected set; }

        //Adapt from the ID
        /// <summary>スキルカテゴリ</summary>
        public eSKILLCATEGORY skill_category { get; protected set; }
        /// <summary>マーククラス</summary>
        public eMARKCATEGORY mark_category { get; protected set; }
        /// <summary>サブ属性</summary>
        public eSUBATTRIBUTE sub_attribute { get; protected set; }
        /// <summary>種別</summary>
        public eSPECIES species { get; protected set; }
        /// <summary>ベクトル許容度</summary>
        public byte vector_tolerance { get; protected set; }
        /// <summary>ベクトルボーナス補正値</summary>
        public ushort vector_ratio { get; protected set; }
        /// <summary>スキルコスト</summary>
        public byte skill_cost { get; protected set; }
        /// <summary>重量</summary>
        public byte weight { get; protected set; }
        /// <summary>スキルが取得できる最大LV</summary>
        public byte max_skill_lv { get; protected set; }
        /// <summary>取得スキルLV成長値デーブル（秘話レベル1開放も含む）</summary>
        public ushort growparam_id { get; protected set; }
        /// <summary>秘話取得スキルLV成長値デーブル</summary>
        public ushort bet_growparam_id { get; protected set; }
        /// <summary>サブ効果発動条件</summary>
        public eSUBEFFECTCONDITION sub_effect_condition { get; protected set; }
        /// <summary>与えるソウル変化</summary>
        public byte tiredness_power { get; protected set; }
        /// <summary>エフェクトパラメータ</summary>
        public SkillEffectParam[] effect_param { get; protected set; }
        /// <summary>モーションID</summary>
        public eUNITMOTION motion_id { get; protected set; }
        /// <summary>回転させないか</summary>
        public byte no_rotation { get; protected set; }
        /// <summary>スキルエフェクト再生タイプ</summary>
        public byte skill_effect_play_type { get; protected set; }
        /// <summary>スキルエフェクトスケール</summary>
        public EffectScale skill_effect_scaling { get; protected set; }
        /// <summary>スキル発射位置</summary>
        public byte skill_origin_part { get; protected set; }
        /// <summary>スキルエフェクトID(発射)</summary>
        public ushort skill_effect_id_launch { get; protected set; }
        /// <summary>スキルエフェクトID(飛翔)</summary>
        public ushort skill_effect_id_projectile { get; protected set; }
        /// <summary>スキルエフェクトID(ターゲット)</summary>
        public ushort skill_effect_id_target { get; protected set; }
        /// <summary>スキルエフェクトID(サブターゲット)</summary>
        public ushort skill_effect_id_sub_target { get; protected set; }
        /// <summary>スキルエフェクトID(着弾)</summary>
        public ushort skill_effect_id_impact { get; protected set; }
        /// <summary>スキルエフェクトID(盾で防がれた時)</summary>
        public ushort skill_effect_id_shield { get; protected set; }
        /// <summary>スキル発射時にかけるカメラシェイクタイプ</summary>
        public eCAMERASHAKE shake_type_launch { get; protected set; }
        /// <summary>スキル着弾時にかけるカメラシェイクタイプ</summary>
        public eCAMERASHAKE shake_type_impact { get; protected set; }
        /// <summary>SoundID</summary>
        public ushort sound_id { get; protected set; }
        /// <summary>サウンド優先度</summary>
        public byte sound_priority { get; protected set; }
        /// <summary>指定秒数待ってから鳴らす</summary>
        public byte sound_wait { get; protected set; }
        /// <summary>スキル名</summary>
        public string skill_name_str_id { get; protected set; }
        /// <summary>スキル名(改行無し)</summary>
        public string oneLineSkillName
        {
            get
            {
                // A null or empty name yields an empty string, so callers never get null here.
                if (string.IsNullOrEmpty(skill_name_str_id))
                {
                    return string.Empty;
                }
                // Only line-feed characters are removed and no space is inserted, so a name split
                // as "Fire" and "Ball" across two lines becomes "FireBall"; carriage returns stay.
                return skill_name_str_id.Replace("\n", string.Empty);
            }
        }

        /// <summary>その他</summary>
        public string skill_desc_str_id { get; protected set; }
        /// <summary>簡易説明文</summary>
        public string skill_simple_str_id { get; protected set; }

        /// <summary>
        /// Folds each SPECIAL mark into its base mark so slash, spear and smash compare equal to
        /// their special forms; for example SPEAR_SPECIAL gives SPEAR.
        /// </summary>
        public eMARKCATEGORY SameMark
        {
            get
            {
                if (mark_category == eMARKCATEGORY.SLASH || mark_category == eMARKCATEGORY.SLASH_SPECIAL)
                {
                    return eMARKCATEGORY.SLASH;
                }
                else if (mark_category == eMARKCATEGORY.SPEAR || mark_category == eMARKCATEGORY.SPEAR_SPECIAL)
                {
                    return eMARKCATEGORY.SPEAR;
                }
                else if (mark_category == eMARKCATEGORY.SMASH || mark_category == eMARKCATEGORY.SMASH_SPECIAL)
                {
                    return eMARKCATEGORY.SMASH;
                }
                // Any other mark class is returned unchanged.
                return mark_category;
            }
        }

        /// <summary>
        /// Concatenates the fields into one comma-separated line and writes it with TriLogger.Log;
        /// skill_category is left out, while each effect block is written through
        /// SkillEffectParam.ToString.
        /// </summary>
        public void DebugLog()
        {
            string str = string.Empty;

            // 共通
            str += "ID:" + skill_id.ToString() + ",";
            str += "mark_category:" + mark_category + ",";
            str += "sub_attribute:" + sub_attribute + ",";
            str += "species:" + species + ",";
            str += "vector_tolerance:" + vector_tolerance + ",";
            str += "vector_ratio:" + vector_ratio + ",";
            str += "skill_cost:" + skill_cost + ",";
            str += "weight:" + weight + ",";
            str += "max_skill_lv:" + max_skill_lv + ",";
            str += "growparam_id:" + growparam_id + ",";
            str += "bet_growparam_id:" + bet_growparam_id + ",";
            str += "sub_effect_condition:" + sub_effect_condition + ",";
            str += "tiredness_power:" + tiredness_power + ",";

            // One ToString per effect block, two for any Skill built by the constructor, each
            // followed by a comma.
            foreach (var v in effect_param)
            {
                str += v.ToString() + ",";
            }

            str += "motion_id:" + motion_id + ",";
            str += "no_rotation:" + no_rotation + ",";
            str += "skill_effect_play_type:" + skill_effect_play_type + ",";
            str += "skill_effect_scaling:" + skill_effect_scaling + ",";
            str += "skill_origin_part:" + skill_origin_part + ",";
            str += "skill_effect_id_launch:" + skill_effect_id_launch + ",";
            str += "skill_effect_id_projectile:" + skill_effect_id_projectile + ",";
            str += "skill_effect_id_target:" + skill_effect_id_target + ",";
            str += "skill_effect_id_sub_target:" + skill_effect_id_sub_target + ",";
            str += "skill_effect_id_impact:" + skill_effect_id_impact + ",";
            str += "skill_effect_id_shield:" + skill_effect_id_shield + ",";
            str += "shake_type_launch:" + shake_type_launch + ",";
            str += "shake_type_impact:" + shake_type_impact + ",";
            str += "sound_id:" + sound_id + ",";
            str += "sound_priority:" + sound_priority + ",";
            str += "sound_wait:" + sound_wait + ",";
            str += "skill_name_str_id:" + skill_name_str_id + ",";
            str += "skill_desc_str_id:" + skill_desc_str_id + ",";
            // The line ends with a newline instead of a comma.
            str += "skill_simple_str_id:" + skill_simple_str_id + "\n";
            TriLogger.Log(str);
        }
    }
}
