/*
 * Simulates a bonus table: each click plays 8 levels of 5 draws and lists every outcome. GetBonus
 * draws 0–49 and walks a ladder of thresholds where the first one to set a status wins; a
 * per-level time total limits time rewards.
 */
using System;
using System.Windows.Forms;

namespace BonusTest
{
    public partial class Form1 : Form
    {
        private int _TotalPlayTime = 0;
        private int _RemainngPlayTime = 0;
        private int _levelBonusTime = 0;
        private Random _random = new Random();
        private int _livesRemaing = 3;
        public Form1()
        {
            InitializeComponent();
        }
        private void button1_Click(object sender, EventArgs e)
        {
            // Resets lives and total time and clears the list; the nested loops give 8 × 5 = 40
            // entries per click.
            _livesRemaing = 3;
            _TotalPlayTime = 0;
            listBox1.Items.Clear();
            for (int LoopLevel = 0; LoopLevel < 8; LoopLevel++)
            {
                // Bonus time is tracked per level, so the 40-second limit applies to each level
                // separately.
                _levelBonusTime = 0;
                for (int Loop = 0; Loop < 5; Loop++)
                {
                    listBox1.Items.Add(GetBonus());
                }
            }
        }
        private string GetBonus()
        {
            int _score = 0;
            int _time = 0;
            // Each check only fills an empty status, so the outcomes split as: 0 level completed
            // (1 in 50), 1–2 life (2), 3–4 mode toggle (2), 5–25 time bonus (21), 26–38 +250 (13),
            // 39–49 +500 (11).
            int _result = _random.Next(50);
            string _status = string.Empty;
            if (_result <= 0)
            {
                if (string.IsNullOrEmpty(_status))
                {
                    _status = "Level Completed";
                }
            }
            if (_result <= 2)
            {
                if (string.IsNullOrEmpty(_status))
                {
                    _status = "Life Added";
                }
            }
            if (_result <= 4)
            {
                if (string.IsNullOrEmpty(_status))
                {

                    _status = "Toggle Nite/Day Mode";
                }
            }
            if (_result <= 25)
            {
                if (string.IsNullOrEmpty(_status))
                {
                    // The check runs before adding, so a level can pass 40. For example, 25 then
                    // 20 gives 45, after which every time draw in that level yields 500 points
                    // instead.
                    if (_levelBonusTime > 40)
                    {
                        _score = 500;
                        _status = "+ " + _score.ToString();
                    }
                    else
                    {
                        // 0–3 map to 15, 20, 25 and 30 seconds and 4 maps to 45, so 45 comes up
                        // one time in five.
                        int _resultTime = _random.Next(5);

                        switch (_resultTime)
                        {
                            case 0:
                                _time = 15;
                                break;
                            case 1:
                                _time = 20;
                                break;
                            case 2:
                                _time = 25;
                                break;
                            case 3:
                                _time = 30;
                                break;
                            default:
                                _time = 45;
                                break;
                        }
                        _levelBonusTime = _levelBonusTime + _time;
                        _status = "+ " + _time.ToString() + " Seconds";
                    }
                }
            }
            if (_result < 39)
            {
                if (string.IsNullOrEmpty(_status))
                {
                    _score = 250;
                    _status = "+ " + _score.ToString();
                }
            }
            if (_result <= 49)
            {
                if (string.IsNullOrEmpty(_status))
                {
                    _score = 500;
                    _status = "+ " + _score.ToString();
                }
            }
            // Only time bonuses add to the play-time totals; point bonuses leave them unchanged.
            if (_time > 0)
            {
                _TotalPlayTime = _TotalPlayTime + _time;
                _RemainngPlayTime = _RemainngPlayTime + _time;
            }
            return _status;
        }
    }
}
