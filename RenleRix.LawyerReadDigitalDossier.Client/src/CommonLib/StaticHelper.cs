/*
 * Stamps a semi-transparent, rotated, light-gray text watermark onto every page of a PDF with
 * iTextSharp, and wraps a shared splash progress form with visibility checks. The instance
 * SetWatermark takes and returns bytes, passing them through two fixed-name files in the temp
 * directory. The static overload rewrites a PDF on disk in place by stamping into a sibling file
 * and moving it over the input. Both overloads center the text on the first page's size, load the
 * SimFang font from the Windows fonts folder, and fall back to size 100 when fontSize is zero or
 * negative.
 */
using System;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Windows.Forms;

namespace RenleRix.LawyerReadDigitalDossier.Client.CommonLib
{
    public class StaticHelper
    {
        /// <summary>
        /// Shows the form only when none is visible, so repeated calls during one long task leave a
        /// single form open.
        /// </summary>
        public static void ShowSplashForm(Form parentForm, string msg, string title)
        {
            if (!SCFBaseLib.ProgressForm.IsSplashFormVisible)
            {
                SCFBaseLib.ProgressForm.ShowForm(parentForm, title, msg);
            }
        }

        /// <summary>
        /// Closes only when a form is showing, so a call with nothing shown does nothing.
        /// </summary>
        public static void CloseSplashForm()
        {
            if (SCFBaseLib.ProgressForm.IsSplashFormVisible)
            {
                SCFBaseLib.ProgressForm.CloseForm();
            }
        }
        //非静态哦...........
        public bool SetWatermark(byte[] inputfiledata, string waterMarkName, out byte[] outputfiledata, out string strError, int fontSize = 100, bool isWaterLeft = true)
        {

            //临时文件不存在，需要创建临时文件
            string path = Path.Combine(Path.GetTempPath(), "tempNoWater.tmp");
            string pathNew = Path.Combine(Path.GetTempPath(), "tempHasWater.tmp");
            strError = string.Empty;
            PdfReader pdfReader = null;
            PdfStamper pdfStamper = null;
            try
            {
                File.WriteAllBytes(path, inputfiledata);
                // FileMode.OpenOrCreate below does not truncate, so a longer leftover file would
                // keep stale bytes after the new PDF.
                if (File.Exists(pathNew))
                    File.Delete(pathNew);
                pdfReader = new PdfReader(path);
                using (FileStream fs = new FileStream(pathNew, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                {//直接生成新文件
                    pdfStamper = new PdfStamper(pdfReader, fs);
                    // One past the page count, because iText pages are numbered from 1. For
                    // example, 3 pages give pageCount 4, and the loop stamps pages 1, 2 and 3.
                    int pageCount = pdfReader.NumberOfPages + 1;
                    Rectangle pageSize = pdfReader.GetPageSize(1);//第一页 pdf大小
                    float width = pageSize.Width;//宽
                    float height = pageSize.Height;//高
                    PdfContentByte content;
                    BaseFont baseFont = BaseFont.CreateFont(@"C:\WINDOWS\Fonts\SIMFANG.TTF", BaseFont.IDENTITY_H, true);
                    PdfGState gs = new PdfGState();
                    for (int i = 1; i < pageCount; i++)
                    {//每一页都盖上水印
                        content = pdfStamper.GetOverContent(i);

                        gs.FillOpacity = 0.3f;
                        content.SetGState(gs);
                        content.BeginText();
                        content.SetColorFill(BaseColor.LightGray);//水印字体颜色
                        content.SetFontAndSize(baseFont, fontSize <= 0 ? 100 : fontSize);//字体及字体大小
                        content.SetTextMatrix(0, 0);
                        // Example: an A4 first page of 595 x 842 points puts the text's center at
                        // (297.5, 421) on every page. isWaterLeft only flips the sign of the
                        // rotation angle.
                        content.ShowTextAligned(Element.ALIGN_CENTER, waterMarkName, width / 2, height / 2, isWaterLeft ? -55 : 55);//水印文字成45度角倾斜
                        content.EndText();

                    }
                    // Closing the stamper writes the finished PDF into fs. This must happen before
                    // the using block disposes fs and before ReadAllBytes reads pathNew.
                    if (pdfStamper != null)
                        pdfStamper.Close();
                }
                outputfiledata = File.ReadAllBytes(pathNew);
                return true;
            }
            catch (Exception ex)
            {
                strError = ex.Message;
                pdfStamper = null; // 输出流已随 using 关闭，不能再由 finally 关闭盖章器
                outputfiledata = null;
                return false;
            }
            finally
            {
                if (pdfStamper != null)
                    pdfStamper.Close();
                if (pdfReader != null)
                    pdfReader.Close();
                // Both temp files are removed on success and on failure. On success the output has
                // already been read into memory by this point.
                if (File.Exists(path))
                    File.Delete(path);
                if (File.Exists(pathNew))
                    File.Delete(pathNew);
            }
        }
       
           /// <summary>
       /// 添加涂层
       /// </summary>
       /// <param name="inputfilepath"></param>
       /// <param name="waterMarkName"></param>
       /// <param name="fontSize"></param>
       /// <returns></returns>
        public static bool SetWatermark(string inputfilepath, string waterMarkName, int fontSize, bool isWaterLeft)
        {
            // The stamped copy goes to a GUID-named file in the input's folder, so the original
            // stays unchanged until stamping has finished.
            string outfile = Path.Combine(Path.GetDirectoryName(inputfilepath), Guid.NewGuid().ToString());
            PdfReader pdfReader = null;
            PdfStamper pdfStamper = null;
            FileStream outStream = null;
            try
            {
                pdfReader = new PdfReader(inputfilepath);
                // The stamper leaves this stream open, so the finally block closes it after the
                // stamper, also when the stamper could not be created.
                pdfStamper = new PdfStamper(pdfReader, outStream = new FileStream(outfile, FileMode.Create));
                int pageCount = pdfReader.NumberOfPages + 1;
                Rectangle pageSize = pdfReader.GetPageSize(1);//第一页 pdf大小
                float width = pageSize.Width;//宽
                float height = pageSize.Height;//高
                PdfContentByte content;
                BaseFont baseFont = BaseFont.CreateFont(@"C:\WINDOWS\Fonts\SIMFANG.TTF", BaseFont.IDENTITY_H, true);
                PdfGState gs = new PdfGState();
                for (int i = 1; i < pageCount; i++)
                {//每一页都盖上水印
                    content = pdfStamper.GetOverContent(i);

                    gs.FillOpacity = 0.3f;
                    content.SetGState(gs);


                    content.BeginText();
                    content.SetColorFill(BaseColor.LightGray);//水印字体颜色
                    content.SetFontAndSize(baseFont, fontSize <= 0 ? 100 : fontSize);//字体及字体大小
                    content.SetTextMatrix(0, 0);
                    content.ShowTextAligned(Element.ALIGN_CENTER, waterMarkName, width / 2, height / 2, isWaterLeft ? -55 : 55);//水印文字成45度角倾斜
                    content.EndText();

                }
            }
            catch (Exception)
            {
                // The finally block still runs, but the delete-and-move below is skipped, so on
                // failure the input file keeps its content.
                return false;
            }
            finally
            {
                // The stamper is closed first so it finishes writing the output. Then its stream
                // is closed, and the reader last, because the stamper reads page data from it
                // while closing.
                if (pdfStamper != null)
                    pdfStamper.Close();
                if (outStream != null)
                    outStream.Close();
                if (pdfReader != null)
                    pdfReader.Close();
            }
            // Replaces the input with the stamped file: the original is deleted, then the new file
            // is moved to the input's path.
            if (File.Exists(inputfilepath))
                File.Delete(inputfilepath);
            if (File.Exists(outfile))
                File.Move(outfile, inputfilepath);
            return true;

        }

    }
}
